/*
 * Shared lazily created instance that requests storage-write and camera permissions through the
 * cross-platform permissions API, reporting true only for Granted. On Android it also asks for
 * notification permission through a platform service. The private constructor makes Instance the
 * only way to get an object.
 */
using System.Threading.Tasks;
using DaltaLio.CustomRenderer;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DaltaLio.Helpers
{
    public class PermissionManager
    {
        private static PermissionManager _instance;

        public static PermissionManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PermissionManager();
                }
                return _instance;
            }
        }

        PermissionManager() { }

        public async Task<bool> RequestPermission()
        {
            // Requests directly without checking status first; any status other than Granted, such
            // as Denied or Restricted, gives false.
            var status = await Permissions.RequestAsync<Permissions.StorageWrite>();
            if (status == PermissionStatus.Granted)
            {
                return true;
            }
            return false;
        }

        public async Task<bool> RequestPhotoPermission()
        {
            var status = await Permissions.RequestAsync<Permissions.Camera>();
            if (status == PermissionStatus.Granted)
            {
                return true;
            }
            return false;
        }

        public void RequestNotificationPermissions()
        {
            // Other platforms do nothing here, and no result is returned to the caller.
            if (Device.RuntimePlatform == "Android")
            {
                DependencyService.Get<IPermissionService>().AskNotificationPermission();
            }
        }

    } //end of class PermissionManager
}

/*
 * Gives one lazily created shared instance that checks location permission and device GPS state
 * and reads a position. CheckIfLocationEnabled first runs the when-in-use permission check and
 * request. Then, if permission or GPS is missing, it shows an alert that can open the settings
 * screen through a platform location service. GetLastKnowLocation tries a fresh fix, then the
 * cached one, and falls back to coordinates 0,0.
 */
using System;
using System.Threading.Tasks;
using DaltaLio.CustomRenderer;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DaltaLio.Helpers
{
    public class LocationHelper
    {
        private static LocationHelper locationHelper;

        public static LocationHelper Instance
        {
            get
            {
                if (locationHelper == null)
                {
                    locationHelper = new LocationHelper();
                }
                return locationHelper;
            }
        }

        public async Task<PermissionStatus> CheckAndRequestLocationPermission()
        {
            var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
            if (status == PermissionStatus.Granted)
            {
                // We already have permission.
                return status;
            }

            // Need to ask for permission.
            var rationaleRequired = Permissions.ShouldShowRationale<Permissions.LocationWhenInUse>();
            // Reached only when permission is not yet granted; the returned status may still be
            // denied, so callers must check it.
            status = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();

            return status;
        }

        public async Task<bool> CheckIfLocationEnabled()
        {
            // Permission is requested before GPS is checked, so the user can see the system prompt
            // before the settings alert.
            var status = await CheckAndRequestLocationPermission();

            // get device service
            var locationService = DependencyService.Get<ILocationService>();

            // check gps status
            var gpsStatus = locationService.IsGpsAvailable();

            // check permission
            if (!gpsStatus || status != PermissionStatus.Granted)
            {
                // ask for turning on the gps/
                var ans = await Application.Current.MainPage.DisplayAlert(
                    "Location Service",
                    status != PermissionStatus.Granted ? "Please allow location service permission to continue." : "Please turn on location service to continue.",
                    "Go to Settings",
                    "Cancel");

                // open settings
                if (ans)
                {
                    locationService.OpenSettings();
                }
            }


            // Returns false whenever the alert was shown, even if the user then chose settings, so
            // callers must check again after the user returns.
            return gpsStatus && status == PermissionStatus.Granted;
        }

        public async Task<Location> GetLastKnowLocation()
        {
            // A fresh fix is tried before the cached one. Latitude and longitude 0 are returned
            // when both lookups give null or any exception is thrown, including permission errors.
            try
            {
                var location = await Geolocation.GetLocationAsync();

                if (location != null)
                    return location;

                location = await Geolocation.GetLastKnownLocationAsync();

                if (location != null)
                    return location;
            }

            catch (FeatureNotSupportedException fnsEx)
            {
                // Handle not supported on device exception
            }
            catch (PermissionException pEx)
            {
                // Handle permission exception
            }
            catch (Exception ex)
            {
                // Unable to get location
            }

            // default value
            return new Location()
            {
                Latitude = 0,
                Longitude = 0
            };
        }

    }//end of class
}

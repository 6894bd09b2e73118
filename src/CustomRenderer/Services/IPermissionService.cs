namespace DaltaLio.CustomRenderer
{
    /// <summary>
    /// Asks the device for the notification permission; implemented by the platform head.
    /// </summary>
    public interface IPermissionService
    {
        void AskNotificationPermission();
    }
}

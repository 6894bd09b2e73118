namespace DaltaLio.CustomRenderer
{
    /// <summary>
    /// Opens the app's permission settings; implemented by the platform head.
    /// </summary>
    public interface IAttachmentService
    {
        void OpenPermissionSettings();
    }
}

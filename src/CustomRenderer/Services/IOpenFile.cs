namespace DaltaLio.CustomRenderer
{
    /// <summary>
    /// Opens a downloaded file in another app; implemented by the platform head.
    /// </summary>
    public interface IOpenFile
    {
        void OpenFile(string path);
    }
}

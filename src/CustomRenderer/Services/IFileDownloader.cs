namespace DaltaLio.CustomRenderer
{
    /// <summary>
    /// Saves a file into the device's downloads; implemented by the platform head.
    /// </summary>
    public interface IFileDownloader
    {
        void DownloadFile(string url, string fileName, int downloadId);
        void DownloadFile(byte[] bytes, string fileName, int downloadId);
    }
}

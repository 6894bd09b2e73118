namespace DaltaLio.CustomRenderer
{
    /// <summary>
    /// Reads the installed app's version; implemented by the platform head.
    /// </summary>
    public interface AppVersionGetter
    {
        string GetAppVersion();
    }
}

namespace DaltaLio.CustomRenderer
{
    /// <summary>
    /// The device's location switch; implemented by the platform head.
    /// </summary>
    public interface ILocationService
    {
        bool IsGpsAvailable();
        void OpenSettings();
    }
}

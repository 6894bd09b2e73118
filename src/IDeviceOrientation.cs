namespace DaltaLio
{
    /// <summary>
    /// Handed to App by the platform head; full screen is used by the video player.
    /// </summary>
    public interface IDeviceOrientation
    {
        void SetFullscreen();
        void ExitFullscreen();
    }
}

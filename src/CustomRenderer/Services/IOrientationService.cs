namespace DaltaLio.CustomRenderer
{
    /// <summary>
    /// Forces the screen orientation; implemented by the platform head.
    /// </summary>
    public interface IOrientationService
    {
        void Portrait();
    }
}

namespace DaltaLio.CustomRenderer
{
    /// <summary>
    /// The base URL of the app's local web content; implemented by the platform head.
    /// </summary>
    public interface ILocalWebBaseUrl
    {
        string Get();
    }
}

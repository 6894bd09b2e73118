using System.IO;
using System.Threading.Tasks;

namespace DaltaLio.Views.Common
{
    /// <summary>
    /// A view that crops its image and hands back the result as a JPEG stream.
    /// </summary>
    public interface ICropper
    {
        Task<Stream> Crop();
    }
}

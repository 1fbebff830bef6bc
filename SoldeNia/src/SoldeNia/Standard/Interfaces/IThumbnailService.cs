using System.Drawing;
using System.Threading.Tasks;

namespace SoldeNia.Standard.Interfaces
{
    public interface IThumbnailService
    {
        Task<Bitmap> GetThumbnailAsync();
    }
}

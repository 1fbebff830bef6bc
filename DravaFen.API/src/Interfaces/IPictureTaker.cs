/*
 * Contract the picture endpoints use to report extensions and capture.
 */
using System.Threading.Tasks;

namespace DravaFen.API.Interfaces
{
    public interface IPictureTaker
    {
        string GetFileExtension();
        Task TakePicture(string path);
    }
}

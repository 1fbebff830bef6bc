/*
 * Request body for taking a picture, carrying the target path.
 */
namespace DravaFen.API.Models
{
    public class PictureData
    {
        public string Path { get; set; }
    }
}

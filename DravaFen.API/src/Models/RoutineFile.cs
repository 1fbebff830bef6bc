/*
 * Request body for setting the recording filename, read by Filename.
 */
namespace DravaFen.API.Models
{
    public class RoutineFile
    {
        public string Filename { get; set; }
    }
}

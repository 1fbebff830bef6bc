// Stand-in for the video SDK's MPLATFORMLib.MItem (a playlist or mixer item). Nothing is decoded, so its frames
// are blank and have no size.
namespace MPLATFORMLib
{
    public class MItem
    {
        internal MItem(string path, object source)
        {
            Path = path ?? string.Empty;
            Source = source;
        }

        internal string Path { get; }

        internal object Source { get; }

        public void FileFrameGet(double dblPos, double dblDuration, out MFrame ppFrame)
        {
            ppFrame = new MFrame(default);
        }
    }
}

// Stand-in for the video SDK's MPLATFORMLib.MFileClass (a file or network stream input). Nothing is opened or
// decoded: it keeps the name it is given (the open parameters are not used), and its frames are blank.
namespace MPLATFORMLib
{
    public class MFileClass : MObjectBase
    {
        private string fileName = string.Empty;

        public void FileNameSet(string bsName, string bsProps)
        {
            fileName = bsName ?? string.Empty;
        }

        public void FileNameGet(out string pbsName)
        {
            pbsName = fileName;
        }

        /// <summary>
        /// A blank frame of the object's video size, at any position.
        /// </summary>
        public void FileFrameGet(double dblPos, double dblDuration, out MFrame ppFrame)
        {
            ppFrame = new MFrame(FrameProps());
        }
    }
}

// Stand-in for the video SDK's MPLATFORMLib.MPreviewClass (shows an object's video on screen). Nothing is shown:
// it keeps its properties, what preview was enabled and its started state.
namespace MPLATFORMLib
{
    public class MPreviewClass : MObjectBase
    {
        private (string device, int audio, int video) enabled;

        public void PreviewEnable(string bsDevice, int bAudio, int bVideo)
        {
            enabled = (bsDevice, bAudio, bVideo);
        }
    }
}

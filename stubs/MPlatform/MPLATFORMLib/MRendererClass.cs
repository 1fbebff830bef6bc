// Stand-in for the video SDK's MPLATFORMLib.MRendererClass (an output device renderer). No outputs exist here;
// the program only names the type.
namespace MPLATFORMLib
{
    public class MRendererClass : MObjectBase
    {
    }
}

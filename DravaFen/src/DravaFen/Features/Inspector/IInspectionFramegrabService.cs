using System.IO;
using System.Threading.Tasks;

namespace DravaFen.Features.Inspector
{
    /// <summary>
    /// A still source of an inspection: it saves its frame into Directory.
    /// </summary>
    public interface IInspectionFramegrabService
    {
        DirectoryInfo Directory { get; set; }

        Task TakeFramegrabAsync();
    }
}

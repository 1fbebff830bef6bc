using System.Collections.Generic;
using System.Drawing;

namespace DravaFen.Features.Output
{
    /// <summary>
    /// The frame rates, resolutions and bit rates a stream output offers to choose from.
    /// </summary>
    public interface IStreamConfiguration
    {
        IEnumerable<int> FrameRates { get; }

        IEnumerable<Size> Resolutions { get; }

        IEnumerable<int> BitRates { get; }
    }
}

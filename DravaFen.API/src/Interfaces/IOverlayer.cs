/*
 * Contract the overlay endpoints call to replace or clear overlays.
 */
using System.Collections.Generic;

namespace DravaFen.API.Interfaces
{
    public interface IOverlayer
    {
        void SetOverlay(Dictionary<string, object> overlay);
        void ClearOverlays();
    }
}

/*
 * Gets the text before the first comma of an entry's Data, such as "$GPGGA" from "$GPGGA,1,2"; a
 * null entry or null Data gives an empty string.
 */
using SoldeNia.Standard.SoldeNiaPresenter.Models;
using System.Linq;

namespace SoldeNia.Core.Desktop.ViewModels
{
    public static class DataEntryHelpers
    {
        public static string GetHeader(this DataEntry entry)
        {
            if (entry is null)
                return string.Empty;

            return entry.Data?.Split(',')?.FirstOrDefault() ?? string.Empty;
        }
    }
}

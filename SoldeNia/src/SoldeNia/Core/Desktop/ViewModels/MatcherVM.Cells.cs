using SymeBex.Interfaces;
using SymeBex.Settings.Interfaces;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace SoldeNia.Core.Desktop.ViewModels
{
    public partial class MatcherVM
    {
        public MatcherVM(ISettingsService settings, string id, IDispatcher dispatcher) : base(settings, id, dispatcher)
        {
            matcher = new CellMatcher(this);
            matcher.MatchUpdated += Matcher_MatchUpdated;
        }

        /// <summary>
        /// Stops passing matches on.
        /// </summary>
        public void Close()
        {
            matcher.MatchUpdated -= Matcher_MatchUpdated;
        }

        /// <summary>
        /// Matches comma-separated lines whose first cell is HeaderToMatch (any line when it is
        /// empty), takes the cells listed in CellsToMatch ("1,3"; all cells when empty) and puts
        /// them into Format ("{0} m"; joined by commas when empty).
        /// </summary>
        private class CellMatcher : IMatcher
        {
            private readonly MatcherVM owner;

            public CellMatcher(MatcherVM owner)
            {
                this.owner = owner;
            }

            public event EventHandler<string> MatchUpdated;

            /// <summary>
            /// Null when the line does not match or can't be put into Format.
            /// </summary>
            public string Parse(string data)
            {
                var cells = (data ?? string.Empty).Trim().Split(',');
                if (!string.IsNullOrEmpty(owner.HeaderToMatch) && cells[0] != owner.HeaderToMatch)
                    return null;

                try
                {
                    var wanted = string.IsNullOrWhiteSpace(owner.CellsToMatch)
                        ? cells
                        : owner.CellsToMatch.Split(',').Select(c => int.Parse(c.Trim())).Where(i => i < cells.Length).Select(i => cells[i]).ToArray();

                    return string.IsNullOrEmpty(owner.Format) ? string.Join(",", wanted) : string.Format(owner.Format, wanted);
                }
                catch (FormatException)
                {
                    // A cells entry that is no number, or fewer cells than Format names.
                    return null;
                }
            }

            public Task ParseAsync(string data)
            {
                return Task.Run(() =>
                {
                    var match = Parse(data);
                    if (match != null)
                        MatchUpdated?.Invoke(this, match);
                });
            }
        }
    }
}

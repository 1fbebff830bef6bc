/*
 * View model that stands in for an IMatcher: Parse and ParseAsync are passed on to the wrapped
 * matcher, and match notifications are copied into LatestMatch, which raises MatchUpdated.
 * CellsToMatch, Format and HeaderToMatch are marked [Savable], so SavableObject persists them.
 * FileCaretPosition and LatestMatch are not saved.
 */
using SymeBex.Interfaces;
using SoldeNia.Core.Desktop.Settings;
using SymeBex.Settings;
using System;
using System.Threading.Tasks;
using SymeBex.Settings.Interfaces;

namespace SoldeNia.Core.Desktop.ViewModels
{
    public partial class MatcherVM : SavableObject, IMatcher
    {
        private readonly IMatcher matcher;

        public MatcherVM(IDispatcher dispatcher) : this(null, string.Empty, dispatcher)
        {
        }

        string cellsToMatch;
        string headerToMatch;

        string latestMatch;
        int fileCaretPosition;

        private string format;

        [Savable]
        public string CellsToMatch
        {
            get => cellsToMatch; set => Set(nameof(CellsToMatch), ref cellsToMatch, value);
        }

        public int FileCaretPosition
        {
            get => fileCaretPosition; set => Set(nameof(FileCaretPosition), ref fileCaretPosition, value);
        }

        [Savable]
        public string Format
        {
            get => format; set => Set(nameof(Format), ref format, value);
        }
        [Savable]
        public string HeaderToMatch
        {
            get => headerToMatch; set => Set(nameof(HeaderToMatch), ref headerToMatch, value);
        }

        public string LatestMatch
        {
            get => latestMatch;
            private set
            {
                // Set returns true only when the value differs, so the same match repeated in a
                // row is reported once.
                if (Set(nameof(LatestMatch), ref latestMatch, value))
                {
                    MatchUpdated?.Invoke(this, latestMatch);
                }
            }
        }

        public event EventHandler<string> MatchUpdated;

        public string Parse(string data)
        {
            return matcher.Parse(data);
        }

        public async Task ParseAsync(string data)
        {
            await matcher.ParseAsync(data);
        }

        /// <summary>
        /// The value goes through the LatestMatch setter so that both the property change notice
        /// and MatchUpdated are raised.
        /// </summary>
        private void Matcher_MatchUpdated(object s, string e)
        {
            LatestMatch = e;
        }
    }
}

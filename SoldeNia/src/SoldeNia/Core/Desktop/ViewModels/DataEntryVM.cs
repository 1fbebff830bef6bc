/*
 * Turns one comma-separated data entry into an editable list of fields. Each time the entry is
 * set, EntryUpdated looks up the definition whose Header equals the entry's first value. It then
 * rebuilds Fields either from that definition or by inferring a type for each value. Every field
 * is watched, so renaming one raises FieldNamesUpdated.
 */
using GalaSoft.MvvmLight;
using SoldeNia.Standard.SoldeNiaPresenter.Models;
using SymeBex.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

namespace SoldeNia.Core.Desktop.ViewModels
{
    public class DataEntryVM : ObservableObject
    {
        public ObservableCollection<NmeaField> Fields { get; } = new ObservableCollection<NmeaField>();

        readonly IEnumerable<NmeaDefinition> definitions;
        NmeaDefinition definition;
        DataEntry entry;

        public event EventHandler FieldNamesUpdated;

        public DataEntryVM(IEnumerable<NmeaDefinition> definitions) : this(definitions, null) { }
        public DataEntryVM(IEnumerable<NmeaDefinition> definitions, DataEntry entry)
        {
            this.definitions = definitions;
            this.entry = entry;
            EntryUpdated();
        }

        public NmeaDefinition Definition { get => definition; set => Set(nameof(Definition), ref definition, value); }
        public DataEntry Entry
        {
            get => entry; set
            {
                if (Set(nameof(Entry), ref entry, value))
                {
                    // The rebuild is queued on the thread pool, so Definition and Fields change
                    // after the setter returns.
                    _ = Task.Run(() => EntryUpdated());
                }
            }
        }
        public string Header { get => entry.GetHeader(); }

        private void EntryUpdated()
        {
            if (entry is null)
                return;

            // When no definition matches, Definition is null and every value takes the inferred
            // path.
            Definition = definitions.FirstOrDefault(d => d.Header == Header);

            string[] dataFields = entry.Data?.Split(',') ?? new string[0];
            // The header is dropped: "$GPGGA,1,2,3" leaves data ["1","2","3"].
            string[] data = dataFields.Length > 0 ? new ArraySegment<string>(dataFields, 1, dataFields.Length - 1).ToArray() : new string[0];
            List<NmeaField> newFields = new List<NmeaField>();

            bool repopulate = false;

            // A definition is used only when its field count equals the number of values; with
            // three values and a four-field definition, the fields are inferred instead.
            if (Definition != null)
                repopulate = Definition.Fields.ToArray().Length != data.Length;

            // A matching definition gives the fields; otherwise each value gets an unnamed field
            // of the type its text suggests.
            if (Definition != null && !repopulate)
                newFields.AddRange(Definition.Fields);
            else
                newFields.AddRange(data.Select(d => new NmeaField(NmeaField.DefaultName, NmeaField.InferType(d))));

            // Old fields are unhooked before the clear so they stop raising FieldNamesUpdated.
            foreach (var field in Fields)
                field.PropertyChanged -= NewField_PropertyChanged;
            Fields.Clear();
            foreach (var newField in newFields)
            {
                newField.PropertyChanged += NewField_PropertyChanged;
                Fields.Add(newField);
            }

            RaisePropertyChanged(nameof(Header));
            RaisePropertyChanged(nameof(Fields));
        }

        private void NewField_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(NmeaField.Name))
                FieldNamesUpdated?.Invoke(this, EventArgs.Empty);
        }
    }
}

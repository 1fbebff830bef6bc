/*
 * Describes one NMEA sentence layout as a header plus an ordered list of fields, with the header
 * as the primary key. Constructors build the fields either from bare names or from ready field
 * objects, and the text form joins the header and each field with commas.
 */
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using Newtonsoft.Json;
using SoldeNia.Standard.Extensions;
using SymeBex.Attributes;

namespace SymeBex.Models
{
    public class NmeaDefinition : ObservableObject
    {
        private string? header;

        public NmeaDefinition(string header)
            : this(header, new List<NmeaField>())
        {
        }

        /// <summary>
        /// There is no setter, so SetFieldNames works on whichever list the constructor left in
        /// place.
        /// </summary>
        public List<NmeaField> Fields { get; } = new List<NmeaField>();

        public NmeaDefinition(string header, IEnumerable<string> fieldNames)
        {
            this.Header = header;
            this.Fields = fieldNames.Select(f => new NmeaField(f)).ToList();
        }

        [JsonConstructor]
        public NmeaDefinition(string header, IEnumerable<NmeaField> fields)
        {
            this.Header = header;
            this.Fields = fields.ToList();
        }

        [PrimaryKey]
        public string? Header
        {
            get => this.header;
            set { this.Set(ref this.header, value); }
        }

        public void SetFieldNames(IEnumerable<string> names)
        {
            this.Fields.SetElementsTo(names.Select(f => new NmeaField(f)).ToList());
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // Each field prints through its own ToString, so a header "$GPGGA" with fields built
            // from the names "time" and "lat" gives "$GPGGA,time:Int32,lat:Int32".
            return this.Header + "," + string.Join(",", this.Fields);
        }
    }
}

/*
 * Describes one field of a sentence layout: a name, an optional regular expression and a target
 * type, each raising change notifications. A raw field string can be narrowed by the regex with
 * GetMatchedData and then converted to the field's type with TryParseData. InferType guesses a
 * type from sample text.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using GalaSoft.MvvmLight;
using Newtonsoft.Json;
using SoldeNia.Standard.Attributes;
using SymeBex.Converters;

namespace SymeBex.Models
{
    public class NmeaField : ObservableObject
    {
        public const string DefaultName = "";

        /// <summary>
        /// Starts as the empty default name, so Name is not null even before the constructor sets
        /// it.
        /// </summary>
        private string name = NmeaField.DefaultName;
        private string? regex;

        private Type? type;

        [JsonConstructor]
        public NmeaField(string name = NmeaField.DefaultName)
        {
            this.Name = name;
            this.Type = typeof(int);
        }

        public NmeaField(string name, Type type)
        {
            this.Name = name;
            this.Type = type;
        }

        public NmeaField(string name, string regex)
        {
            this.Name = name;
            // A regex field keeps its matched text as a string, so TryParseData hands the text
            // back unconverted.
            this.Type = typeof(string);
            this.Regex = regex;
        }

        public string Name
        {
            get => this.name;
            set
            {
                if (this.name == value)
                {
                    return;
                }

                this.Set(ref this.name, value);
            }
        }

        [PropertyConverter(typeof(StringToRegex))]
        public string? Regex
        {
            get => this.regex;
            set { this.Set(ref this.regex, value); }
        }

        /// <summary>
        /// Saved to JSON by its type name; a field saved without one loads as int, the constructor's
        /// default.
        /// </summary>
        public Type? Type
        {
            get => this.type;
            set { this.Set(ref this.type, value); }
        }

        /// <summary>
        /// The order of the checks matters because the parses overlap: "12" becomes int, "12.5"
        /// double, a date string DateTime and anything else string. The parses use the current
        /// culture, so the same text can infer differently on another machine.
        /// </summary>
        public static Type InferType(string data)
        {
            if (int.TryParse(data, out _))
            {
                return typeof(int);
            }

            if (double.TryParse(data, out _))
            {
                return typeof(double);
            }

            if (DateTime.TryParse(data, out _))
            {
                return typeof(DateTime);
            }

            return typeof(string);
        }

        /// <summary>
        /// A null input gives an empty string, and no regex returns the input unchanged. Otherwise
        /// the first capture group wins over the whole match. For example, "(\d+)N" on "45N" gives
        /// "45", while "\d+N" gives "45N". When nothing matches, the input comes back untouched.
        /// The pattern is compiled again on every call.
        /// </summary>
        public string GetMatchedData(string? data)
        {
            if (data is null)
            {
                return string.Empty;
            }

            if (string.IsNullOrEmpty(this.regex))
            {
                return data;
            }

            var r = new Regex(this.regex);

            var match = r.Match(data);
            if (match.Success)
            {
                if (match.Groups.Count > 1)
                {
                    return match.Groups[1].Value;
                }
                else
                {
                    return match.Value;
                }
            }
            else
            {
                return data;
            }
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // The regex takes precedence over the type, so a field with both prints as
            // "Name:Regex". Only a field with neither prints as its bare name.
            if (this.Type == null && string.IsNullOrEmpty(this.Regex))
            {
                return this.Name;
            }

            if (!string.IsNullOrEmpty(this.Regex))
            {
                return $"{this.Name}:{this.Regex}";
            }

            return $"{this.Name}:{this.Type!.Name}";
        }

        public bool TryParseData(string data, out object? value)
        {
            // A string-typed or untyped field passes the text through and reports success.
            if (this.type == null || this.type == typeof(string))
            {
                value = data;
                return true;
            }

            try
            {
                var converter = TypeDescriptor.GetConverter(this.type!);
                if (converter is not null)
                {
                    value = converter.ConvertFromString(data);
                    return true;
                }
                else
                {
                    value = data;
                    return false;
                }
            }
            catch
            {
                value = data;
                return false;
            }
        }

        /// <summary>
        /// Ignores the field's own Type and converts to T. On failure the value is default(T), not
        /// the raw text.
        /// </summary>
        public bool TryParseData<T>(string data, out T? value)
        {
            try
            {
                var converter = TypeDescriptor.GetConverter(typeof(T));
                if (converter is not null)
                {
                    value = (T?)converter.ConvertFromString(data);
                    return true;
                }
                else
                {
                    value = default;
                    return false;
                }
            }
            catch
            {
                value = default;
                return false;
            }
        }
    }
}

/*
 * Stores a list of strings as one long string joined by a separator, newline by default. Reading
 * Value splits the stored text back into an array; writing an array joins it first. SaveData
 * persists the joined text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EPiServer.PlugIn;
using EPiServer.Core;
using EPiServer.DataAbstraction;
using EPiServer.Editor;
using System.ComponentModel.DataAnnotations;
using EPiServer.Framework.DataAnnotations;

namespace DorbeLor.Core.CustomProperties {
    [EditorHint("StringList")]
    [PropertyDefinitionTypePlugIn(Description = "A property for list of strings", DisplayName = "String List")]
    public class PropertyStringList : PropertyLongString {
        protected string separator = "\n";

        public string[] List {
            // When nothing is stored, or the stored value is not a string, Value yields null, so
            // List is null rather than an empty array.
            get { return (string[])Value; }
        }

        #region Overrides

        public override Type PropertyValueType {
            get { return typeof(string[]); }
        }

        public override object SaveData(PropertyDataCollection properties) {
            return LongString;
        }

        public override object Value {
            get {
                string s = base.Value as string;

                if (s != null) {
                    // Each character of separator acts as its own delimiter and empty pieces are
                    // dropped, so "a\n\nb" reads back as {"a","b"}.
                    return s.Split(separator.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                }
                else {
                    return s;
                }
            }
            set {
                if (value is string[]) {
                    // Joining {"a","","b"} gives "a\n\nb", which later reads back as {"a","b"}. An
                    // item that itself contains the separator comes back as two items.
                    string s = String.Join(separator, value as string[]);
                    base.Value = s;
                }
                else {
                    base.Value = value;
                }
            }
        }

        public override IPropertyControl CreatePropertyControl() {
            return null;
        }

        #endregion Overrides
    }
}

using System;
using System.Linq;
using System.Collections.Generic;
using DorbeLor.Core.Helpers;
using EPiServer.Data.Entity;

namespace DorbeLor.Core.CustomProperties.EnumSelector {
    /// <summary>
    /// Attributes and IsNull exist only in memory; ToString writes just Value.
    /// </summary>
    [Serializable]
    public class SelectedEnum<T> {
        public EnumSelectorOptionAttribute Attributes { get; set; }
        public T Value { get; set; }
        public bool IsNull { get; set; }
    }

    /// <summary>
    /// Becomes read-only after MakeReadOnly, and from then on Add and the IsModified setter throw
    /// NotSupportedException. Parse and CreateWritableClone return writable instances.
    /// </summary>
    [Serializable]
    public class SelectedEnumCollection<T> : IEnumerable<SelectedEnum<T>>, IReadOnly<SelectedEnumCollection<T>>, IReadOnly where T : struct {
        #region Members

        bool isReadOnly;
        bool isModified;
        List<SelectedEnum<T>> values;

        #endregion Members

        #region Ctor

        public SelectedEnumCollection() {
            values = new List<SelectedEnum<T>>();
        }

        #endregion Ctor

        #region IEnumerable Members

        public IEnumerator<SelectedEnum<T>> GetEnumerator() {
            return values.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        #endregion IEnumerable Members

        #region Methods

        public bool IsModified {
            get {
                return isModified;
            }
            set {
                ThrowIfReadOnly();
                isModified = value;
            }
        }

        private void ThrowIfReadOnly() {
            if (IsReadOnly)
                throw new NotSupportedException("The list of keywords is read-only.");
        }

        /// <summary>
        /// Equal only when both lists hold the same items in the same order. SelectedEnum&lt;T&gt;
        /// does not override Equals, so items match by reference.
        /// </summary>
        public override bool Equals(object obj) {
            SelectedEnumCollection<T> x = obj as SelectedEnumCollection<T>;

            if (x == null)
                return false;

            return values.SequenceEqual(x.values);
        }

        public override string ToString() {
            return CommaSeparatedStringHelper.Concatenate(values.Select(x => x.Value.ToString()));
        }

        /// <summary>
        /// Parse the selected enum collection from comma separated string
        /// </summary>
        /// <param name="value">The comma separated string to parse</param>
        /// <returns>Instance of SelectedEnumCollection{x}</returns>
        public static SelectedEnumCollection<T> Parse(string value) {
            if (value == null)
                throw new ArgumentException("Cannot parse SelectedEnumCollection<T> objects from null", "value");

            SelectedEnumCollection<T> se = new SelectedEnumCollection<T>();
            var list = CommaSeparatedStringHelper.Parse(value);

            // Items go into the list directly rather than through Add, so a parsed collection
            // starts with IsModified false.
            foreach (var word in list)
                se.values.Add(EnumHelper.GetSelectedEnumFromString<T>(word));

            return se;
        }

        #endregion Methods

        #region IReadOnly Members

        /// <summary>
        /// Create a writes clone of the current instance
        /// </summary>
        /// <returns>A new writeable instance of the current collection.</returns>
        public SelectedEnumCollection<T> CreateWritableClone() {
            // The clone has its own list but shares the SelectedEnum<T> items, and its IsModified
            // starts false.
            return new SelectedEnumCollection<T>() { values = new List<SelectedEnum<T>>(values), isReadOnly = false };
        }

        /// <summary>
        /// Create a writes clone of the current instance
        /// </summary>
        /// <returns>A new writeable instance of the current collection.</returns>
        object IReadOnly.CreateWritableClone() {
            return CreateWritableClone();
        }

        /// <summary>
        /// Make this read only if it is writeable
        /// </summary>
        public void MakeReadOnly() {
            // This is one-way: nothing here sets isReadOnly back to false, so use
            // CreateWritableClone to edit again.
            isReadOnly = true;
        }

        /// <summary>
        /// Gets the value which is true if this instance cannot be modified.
        /// </summary>
        public bool IsReadOnly {
            get {
                return isReadOnly;
            }
        }

        /// <summary>
        /// Creates a shallow copy of the current instance
        /// </summary>
        /// <returns>A shallow copy of the current instance.</returns>
        public SelectedEnumCollection<T> Copy() {
            // MemberwiseClone keeps the read-only and modified flags. The list is replaced so that
            // changes to the copy's list leave this one alone.
            SelectedEnumCollection<T> clone = (SelectedEnumCollection<T>)this.MemberwiseClone();
            clone.values = new List<SelectedEnum<T>>(values);
            return clone;
        }

        #endregion IReadOnly Members

        #region Add

        public void Add(SelectedEnum<T> value) {
            ThrowIfReadOnly();
            isModified = true;
            values.Add(value);
        }

        #endregion Add

        #region Operators

        /// <summary>
        /// Goes through Parse, so casting a null string throws ArgumentException.
        /// </summary>
        public static explicit operator SelectedEnumCollection<T>(string input) {
            return SelectedEnumCollection<T>.Parse(input);
        }

        #endregion Operators
    }
}

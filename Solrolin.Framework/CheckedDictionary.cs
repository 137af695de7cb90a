/*
 * Wraps an existing string-to-string dictionary and forwards every IDictionary and ICollection
 * member to it unchanged, so callers get the inner dictionary's contents, key comparison and
 * exceptions. Its only check is the constructor's requirement of a non-null inner dictionary. The
 * instance passed in is held by reference, not copied, so changes made through either reference
 * show through both.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.Contracts;

namespace Solrolin.Framework {
    /// <summary>
    /// DebuggerStepThrough and DebuggerNonUserCode make the debugger step over these one-line
    /// forwarding members instead of into them.
    /// </summary>
    [DebuggerStepThrough, DebuggerNonUserCode]
    internal class CheckedDictionary : IDictionary<string, string> {
        public CheckedDictionary( IDictionary<string, string> dictionary ) {
            Contract.Requires<ArgumentNullException>( dictionary != null );
            Dictionary = dictionary;
        }

        /// <summary>
        /// Assigned only in the constructor; every member below reads through it, so it is never
        /// null after construction.
        /// </summary>
        private IDictionary<string, string> Dictionary { get; set; }

        #region -- IEnumerable --

        /// <summary>
        /// The non-generic enumerator is the generic one typed down, so both enumerate the same
        /// pairs in the same order.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        #endregion

        #region -- IEnumerable<KeyValuePair<string, string>> --

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() {
            return Dictionary.GetEnumerator();
        }

        #endregion

        #region -- ICollection<KeyValuePair<string, string>> --

        public void Add( KeyValuePair<string, string> item ) {
            Dictionary.Add( item );
        }

        public void Clear() {
            Dictionary.Clear();
        }

        public bool Contains( KeyValuePair<string, string> item ) {
            return Dictionary.Contains( item );
        }

        public void CopyTo( KeyValuePair<string, string>[] array, int arrayIndex ) {
            Dictionary.CopyTo( array, arrayIndex );
        }

        /// <summary>
        /// Removes by pair; with a Dictionary inside, an entry is removed only when both its key
        /// and its value match.
        /// </summary>
        public bool Remove( KeyValuePair<string, string> item ) {
            return Dictionary.Remove( item );
        }

        public int Count {
            get {
                return Dictionary.Count;
            }
        }

        public bool IsReadOnly {
            get {
                return Dictionary.IsReadOnly;
            }
        }

        #endregion

        #region -- IDictionary<string, string> --

        public bool ContainsKey( string key ) {

            return Dictionary.ContainsKey( key );
        }

        /// <summary>
        /// With a Dictionary inside, Add throws on a duplicate key, while the indexer setter below
        /// silently replaces the value.
        /// </summary>
        public void Add( string key, string value ) {
            Dictionary.Add( key, value );
        }

        public bool Remove( string key ) {
            return Dictionary.Remove( key );
        }

        public bool TryGetValue( string key, out string value ) {
            return Dictionary.TryGetValue( key, out value );
        }

        /// <summary>
        /// With a Dictionary inside, reading a missing key throws KeyNotFoundException; TryGetValue
        /// is the non-throwing way to probe.
        /// </summary>
        public string this[ string key ] {
            get {
                return Dictionary[ key ];
            }
            set {
                Dictionary[ key ] = value;
            }
        }

        /// <summary>
        /// Keys and Values are the inner dictionary's own collections, so they reflect later
        /// changes to it.
        /// </summary>
        public ICollection<string> Keys {
            get {
                return Dictionary.Keys;
            }
        }

        public ICollection<string> Values {
            get {
                return Dictionary.Values;
            }
        }
        #endregion
    }
}

/*
 * Wraps any subject in an item that carries a non-null key and two key sequences, Before and
 * After, that name other items' keys to order against. Null sequences are stored as a shared empty
 * array, so both getters always return a sequence. SetKey and SetSubject return the adapter for
 * chaining, and an implicit conversion yields the subject.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;

namespace Solrolin.Framework
{
    public class LinkedItemAdapter<TKey, TSubject> : ILinkedItem<TKey, TSubject>
        where TKey : IComparable<TKey>
    {
        /// <summary>
        /// One empty array is shared by every adapter of the same TKey and TSubject pair, and
        /// nothing writes to it.
        /// </summary>
        private static readonly IEnumerable<TKey> Empty = new TKey[ 0 ];

        public LinkedItemAdapter(
        [SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Validated by CodeContracts." )]
        TKey key,
        TSubject subject )
        {
            // For a value-type key this check always passes, since a boxed value is never null.
            Contract.Requires<ArgumentNullException>(!ReferenceEquals(key, null));

            _after = Empty;
            _before = Empty;

            Key = key;
            Subject = subject;
        }

        #region ILinkedItem<TKey,TSubject> Members

        public TKey Key
        {
            get
            {
                var key = _key;

                Contract.Ensures(!ReferenceEquals(key, null), Messages.LinkedItemAdapter_ItemKeyNotInitialized);

                return key;
            }
            set
            {
                Contract.Requires<ArgumentNullException>(!ReferenceEquals(value, null));

                _key = value;
            }
        }

        public IEnumerable<TKey> Before
		{
			get
			{
				var result = _before;

				Contract.Ensures( result != null );

                return result;
			}
			set
            {
				// Null becomes the empty sequence, so the getter never returns null; any other
				// sequence is stored as given, not copied.
				_before = value ?? Empty;
			}
		}

		public IEnumerable<TKey> After
		{
			get
			{
				var result = _after;

				Contract.Ensures( result != null );

                return result;
			}
			set
            {
				_after = value ?? Empty;
			}
		}

        /// <summary>
        /// Subject has no null check, so a null subject is allowed.
        /// </summary>
        public TSubject Subject { get; set; }

        #endregion

        public LinkedItemAdapter<TKey, TSubject> SetSubject( TSubject subject )
        {
            Subject = subject;
            return this;
        }

        public LinkedItemAdapter<TKey, TSubject> SetKey(
            [SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Validated by CodeContracts." )]
            TKey key )
        {
            Contract.Requires<ArgumentNullException>(!ReferenceEquals(key, null));

            Key = key;
            return this;
        }

        /// <summary>
        /// Lets an adapter be used where a TSubject is expected, returning Subject as it is, which
        /// may be null.
        /// </summary>
        public static implicit operator TSubject(
            [SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Validated by CodeContracts." )]
            LinkedItemAdapter<TKey, TSubject> item )
        {
            Contract.Requires<ArgumentNullException>( item != null );

            return item.Subject;
        }

        private IEnumerable<TKey> _after;
        private IEnumerable<TKey> _before;
        private TKey _key;
    }
}

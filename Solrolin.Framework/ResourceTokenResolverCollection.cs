/*
 * Registry of token resolvers keyed by each resolver's Token, so lookups go by token name.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.Contracts;

namespace Solrolin.Framework
{
	public class ResourceTokenResolverCollection : KeyedCollection<string, IResourceTokenResolver>
	{
		public bool TryGetValue(string key, out IResourceTokenResolver resolver)
		{
			Contract.Requires<ArgumentNullException>(key != null);

			// The base class creates Dictionary lazily, so it is null while the collection is
			// empty.
			if (Dictionary == null)
			{
				resolver = null;
				return false;
			}
			return Dictionary.TryGetValue(key, out resolver);
		}

		protected override string GetKeyForItem(IResourceTokenResolver item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}
			return item.Token;
		}
	}
}

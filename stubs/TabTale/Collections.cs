// Stand-in for the maker's shared framework collection helpers (framework not on this machine).
using System;
using System.Collections.Generic;
using System.Linq;

namespace TabTale
{
	// A dictionary whose indexer gives the default value for a missing key instead of throwing.
	public class DefaultingDictionary<TKey, TValue> : Dictionary<TKey, TValue>
	{
		readonly TValue _default;

		public DefaultingDictionary(TValue defaultValue)
		{
			_default = defaultValue;
		}

		public new TValue this[TKey key]
		{
			get { TValue v; return TryGetValue(key, out v) ? v : _default; }
			set { base[key] = value; }
		}
	}

	// A named list of strings kept as an asset (resource and bundle lists of a scene).
	public class StringListAsset : UnityEngine.ScriptableObject
	{
		public List<string> strings = new List<string>();
	}

	public static class CollectionExtensions
	{
		public static string ArrayString<T>(this IEnumerable<T> items)
		{
			return "[" + string.Join(", ", items.Select(i => i == null ? "null" : i.ToString())) + "]";
		}

		// Element-wise copy of a sequence of cloneable items.
		public static IEnumerable<T> Clone<T>(this IEnumerable<T> items) where T : ICloneable
		{
			return items.Select(i => (T)i.Clone()).ToList();
		}

		// Runs one coroutine body after the other.
		public static Func<System.Collections.IEnumerator> Concat(this Func<System.Collections.IEnumerator> first, Func<System.Collections.IEnumerator> second)
		{
			return () => Sequence(first, second);
		}

		static System.Collections.IEnumerator Sequence(Func<System.Collections.IEnumerator> first, Func<System.Collections.IEnumerator> second)
		{
			foreach (Func<System.Collections.IEnumerator> part in new[] { first, second })
			{
				System.Collections.IEnumerator e = part();
				while (e.MoveNext()) yield return e.Current;
			}
		}
	}
}

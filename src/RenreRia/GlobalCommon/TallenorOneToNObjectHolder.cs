/*
 * Pairs one value with a set of related values of the same type; adding a duplicate leaves the set
 * unchanged, and removing a value that is not present does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RenreRia.GlobalCommon
{
	public class TallenorOneToNObjectHolder<T>
	{
		public TallenorOneToNObjectHolder(T pOneContent)
		{
			OneContent = pOneContent;
			NContents = new HashSet<T>();
		}

		public T					OneContent			{ get; set; }
		public HashSet<T>			NContents			{ get; set; }

		public bool					ContainNContent(T pNContent)
		{
			return NContents.Contains(pNContent);
		}

		public void					AddNContent(T pNContent)
		{
			NContents.Add(pNContent);
		}

		public void					RemoveNContent(T pNContent)
		{
			if (NContents.Contains(pNContent)) NContents.Remove(pNContent);		
		}
	}
}

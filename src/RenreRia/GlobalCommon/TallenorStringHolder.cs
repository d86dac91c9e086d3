/*
 * A Unity asset type that stores an array of strings as serialized data.
 */
using UnityEngine;

namespace RenreRia.GlobalCommon
{
	public class TallenorStringHolder : ScriptableObject
	{
		public string[] content;
	}
}

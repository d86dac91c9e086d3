// Stand-in for Unity's CanvasGroup (engine not on this machine); UnityEngine namespace as in the engine.
namespace UnityEngine
{
	public class CanvasGroup : Behaviour
	{
		// False lets pointer events pass through this object and its children.
		public bool blocksRaycasts = true;
	}
}

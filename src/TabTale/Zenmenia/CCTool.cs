using UnityEngine;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// Small helpers of the CC family for mapping between the UI and the 3D scene.
	/// </summary>
	public static class CCTool
	{
		/// <summary>
		/// Screen position of a UI element's world position, as the UI camera sees it; the main camera
		/// can cast a ray from it to reach what lies under the element.
		/// </summary>
		public static Vector3 GetUIToScreenPos(Vector3 pUIWorldPos)
		{
			return GameMainController.UICamera.WorldToScreenPoint(pUIWorldPos);
		}
	}
}

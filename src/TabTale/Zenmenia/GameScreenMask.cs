using UnityEngine;
using UnityEngine.UI;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// Full-screen mask under the main controller. While touch is disabled its image is on and
	/// catches every tap and drag before the views beneath it.
	/// </summary>
	public class GameScreenMask : MonoBehaviour
	{
		private bool mTouchEnable = true;

		public bool TouchEnable
		{
			get
			{
				return mTouchEnable;
			}
			set
			{
				mTouchEnable = value;
				Image maskImage = GetComponent<Image>();
				if (maskImage != null)
				{
					maskImage.enabled = !value;
				}
			}
		}

		private void Awake()
		{
			TouchEnable = mTouchEnable;
		}
	}
}

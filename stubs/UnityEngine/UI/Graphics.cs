// Stand-in for Unity's UI graphics: Graphic, Image, RawImage and Text (engine not on this machine).
namespace UnityEngine.UI
{
	public abstract class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		Sprite mOverride;
		float mFill = 1f;
		// The sprite shown: the override when one is set, else the sprite.
		public Sprite overrideSprite { get { return mOverride != null ? mOverride : sprite; } set { mOverride = value; } }
		public float fillAmount { get { return mFill; } set { mFill = Mathf.Clamp01(value); } }
		public void SetNativeSize()
		{
			Sprite s = overrideSprite;
			RectTransform rt = GetComponent<RectTransform>();
			if (s != null && rt != null) rt.sizeDelta = new Vector2(s.rect.width, s.rect.height);
		}
	}

	public class RawImage : Graphic
	{
		public Texture texture;
		public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
	}

	public class Text : Graphic
	{
		public string text = "";
	}
}

using UnityEngine;
using UnityEngine.UI;

namespace TabTale.Zenmenia
{
	#region GameUILocalizeView
	/// <summary>
	/// Fills a Text with the localized string, or an Image with the Sprite whose Resources path is
	/// the localized string.
	/// </summary>
	[AddComponentMenu("Scripts/LocalizeView")]
	public class GameUILocalizeView : MonoBehaviour
	{
		public string key;

		/// <summary>
		/// OnEnable runs before Start on first activation, so this flag stops that first OnEnable
		/// from localizing a second time.
		/// </summary>
		bool mStarted = false;

		public string value
		{
			set
			{
				// Null or empty results are ignored, so the widget keeps whatever it showed
				// before.
				if(string.IsNullOrEmpty(value)) return;

				if(GetComponent<Text>() != null){
					Text text = GetComponent<Text>();
					if (text != null)
					{
						text.text = value;
					}
				}
				
				if(GetComponent<Image>() != null){
					Image image = GetComponent<Image>();
					if( image != null ){
						image.sprite = Resources.Load(value, typeof(Sprite)) as Sprite;
						image.SetNativeSize();
						
					}
				}
				
			}
		}

		/// <summary>
		/// Localize the widget on enable, but only if it has been started already.
		/// </summary>

		void OnEnable () { if (mStarted) OnLocalize(); }

		/// <summary>
		/// Localize the widget on start.
		/// </summary>

		void Start ()
		{
			mStarted = true;
			OnLocalize();
		}

		void OnLocalize ()
		{
			// If no localization key has been specified, use the label's text as the key
			if (string.IsNullOrEmpty(key))
			{
				// The label text is captured as the key once and kept, so later re-localizing on
				// enable still uses the original key, not the translated text.
				Text text = GetComponent<Text>();
				if (text != null) key = text.text;
			}
			
			// If we still don't have a key, leave the value as it is
			if (!string.IsNullOrEmpty(key)) value = GameLocalization.Get(key);
		}

	}
	#endregion
}

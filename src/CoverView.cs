/*
 * Shows one cover choice with a selected or normal background sprite and records it as the current
 * choice when clicked. The sprite is set in Start from GameData's current selection and again on
 * each SelectCoverChangeSignal. A click, unless the popup blocks it, stores mCoverIndex, plays a
 * child particle effect and a sound, and logs an event through the plugin manager.
 */
using UnityEngine;
using UnityEngine.UI;
using TabTale.Zenmenia;

using TabTale;


public class CoverView : TabTale.GameView
{
	public Sprite mBGSpr_Normal;
	public Sprite mBGSpr_Select;
	public CoverIndex mCoverIndex;
	public GameCoverShootCoverPopupView mPopupView;
	
	#region Signals
	[Inject]public TabTale.Zenmenia.GameData mData { get; set; }
	[Inject]public SelectCoverChangeSignal mSelectCoverChangeSingnal { get; set; }
	[Inject]public TabTale.SoundManager soundManager { get; set; }
	
	[Inject]public TabTale.Zenmenia.GamePluginManager pluginManager { get; set; }
	
	#endregion
	#region Methods
	protected override void Awake()
	{
		base.Awake();
	}
	
	protected override void Start() 
	{
		base.Start ();
		// Start covers a selection made before this view existed, since the signal reports only
		// later changes.
		if(mCoverIndex == mData.CurSelectCoverIndex)
		{
			this.gameObject.GetComponent<UnityEngine.UI.Image>().sprite = mBGSpr_Select;
		}
		else
		{
			this.gameObject.GetComponent<UnityEngine.UI.Image>().sprite = mBGSpr_Normal;
		}
	}
	
	protected override void OnRegister ()
	{
		base.OnRegister ();
		mSelectCoverChangeSingnal.AddListener(selectCoverChange);
	}
	
	protected override void OnUnRegister ()
	{
		mSelectCoverChangeSingnal.RemoveListener(selectCoverChange);
		base.OnUnRegister ();
	}
	
	void selectCoverChange(CoverIndex pSelectCoverIndex)
	{
		if(mCoverIndex == pSelectCoverIndex)
		{
			this.gameObject.GetComponent<UnityEngine.UI.Image>().sprite = mBGSpr_Select;
		}
		else
		{
			this.gameObject.GetComponent<UnityEngine.UI.Image>().sprite = mBGSpr_Normal;
		}
	}
	
	public void CoverClicked()
	{
		if(!mPopupView.IsCanClick)
		{
			return;
		}
		mData.CurSelectCoverIndex = mCoverIndex;
		// GetComponentInChildren also searches this object; if there is no ParticleSystem here or
		// below, this line throws.
		GetComponentInChildren<ParticleSystem>().Play();
		soundManager.PlaySound(CustomSoundMapping.Map.CoverShootSelectCover,SoundLayer.Main, false);
		pluginManager.LogEvent("Cover_Shoot_Selection", "Selected", mData.getCurSelectCoverFlurryName());
	}
	
	#endregion
}

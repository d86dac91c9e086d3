/*
 * Extends the level button so a click first animates the button's parent, when it has one, before
 * the base click handling runs. The parent is scaled to Scale and moved so that its screen
 * position moves away from the button by the button-to-parent offset. After the tween time plus a
 * short pause, touch is re-enabled and the base handler is called.
 */
using UnityEngine;
using System.Collections;
using TabTale.Zenmenia;

public class GameLoadWithAnimationView : GameLoadLevelButtonView {
	Transform Root;
	Camera UICamera;
	Vector3 ToPos;
	private float AnimationTime = 1.0f;
	private float Scale = 1.5f;

	protected override void OnRegister()
	{
		Root = this.transform.parent;
		UICamera = getRootParent(this.transform).GetComponent<Camera>();
		base.OnRegister();
	}

	public override void OnButtonClicked ()
	{
		if(!allowTouch)
			return;
		if(Root) {
			DontShowMoreAppsBut();
			StartCoroutine(PlayAnimation());
		} else {
			base.OnButtonClicked();
		}
        controlButtonSignal.Dispatch(false);
	}

	private IEnumerator PlayAnimation() {
		Vector3 pos_root = UICamera.WorldToScreenPoint(Root.transform.position);
		Vector3 pos_self = UICamera.WorldToScreenPoint(this.transform.position);
		float dir_x = pos_root.x - pos_self.x;
		float dir_y = pos_root.y - pos_self.y;
		// The offset is added again, so the parent moves to twice its distance from the button:
		// with the parent at screen (400,300) and the button at (350,300), movepos is (450,300).
		Vector3 movepos = pos_root + new Vector3(dir_x, dir_y, 0);
		ToPos = UICamera.ScreenToWorldPoint(movepos);
		LeanTween.scale(Root.gameObject, Vector3.one*Scale, AnimationTime).setEase(LeanTweenType.linear);
		LeanTween.move (Root.gameObject, ToPos, AnimationTime).setEase(LeanTweenType.linear);
		yield return new WaitForSeconds(AnimationTime+0.1f);
		allowTouch = true;
		base.OnButtonClicked();
	}

	/// <summary>
	/// Recurses up the parents and returns the topmost transform; OnRegister reads the Camera from
	/// it.
	/// </summary>
	private Transform getRootParent(Transform t) {
		if(t.parent) {
			return getRootParent(t.parent);
		}
		return t;
	}

	public void DontShowMoreAppsBut() {
		GameObject MoreApps = GameObject.Find("ButtonMoreApps/Panel - MoreApps");
		if (!MoreApps)
			return;
		LeanTween.scale (MoreApps, Vector3.zero, 0.2f);
	}
}

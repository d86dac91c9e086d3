using UnityEngine;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// Plays the animations requested for its own character: the value sent through RequestPlayAnimSignal
	/// (PlayerAnimStatus, SpaAnimType, DressupCharacterAnimationTypes or a plain number) goes to the
	/// character Animator's integer parameter. A scene that drives the Animator itself disables this view,
	/// and requests are then ignored.
	/// </summary>
	public class GameAnimtorController : GameView
	{
		public const string AnimParameter = "AnimStatus";

		[Inject]
		public RequestPlayAnimSignal requestAnimSignal { get; set; }

		private GameCharacterController mCharacterController;

		protected override void OnRegister()
		{
			base.OnRegister();
			mCharacterController = GetComponent<GameCharacterController>();
			requestAnimSignal.AddListener(OnRequestPlayAnim);
		}

		protected override void OnUnRegister()
		{
			requestAnimSignal.RemoveListener(OnRequestPlayAnim);
			base.OnUnRegister();
		}

		private void OnRequestPlayAnim(string pCharacterName, int pAnimValue)
		{
			if (!enabled || mCharacterController == null || mCharacterController.selfCharacterName != pCharacterName)
			{
				return;
			}
			// Looked up per request, because the scenes swap the doll's controller and children.
			Animator tAnimator = GetComponentInChildren<Animator>();
			if (tAnimator != null)
			{
				tAnimator.SetInteger(AnimParameter, pAnimValue);
			}
		}
	}
}

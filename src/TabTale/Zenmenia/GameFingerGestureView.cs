/*
 * Sends each FingerGestures recogniser's gesture event straight to its matching signal,
 * subscribing on register and unsubscribing on unregister so the recognisers stop calling the
 * signals once the view is gone.
 */
using TabTale;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// The main scene's gesture view: sends what the FingerGestures recognisers report on the game's gesture signals.
	/// </summary>
	public class GameFingerGestureView : GameView
	{
		/// <summary>
		/// Recognisers set in the inspector; every one must be assigned, since registering
		/// subscribes to each.
		/// </summary>
		public TapRecognizer tapRecognizer;
		public DragRecognizer dragRecognizer;
		public PinchRecognizer pinchRecognizer;
		public SwipeRecognizer swipeRecognizer;
		/// <summary>
		/// A second drag recogniser, so two-finger drags reach their own signal.
		/// </summary>
		public DragRecognizer twoFingerDragRecognizer;

		[Inject]
		public TapGestureSignal tapGestureSignal { get; set; }

		[Inject]
		public DragGestureSignal dragGestureSignal { get; set; }

		[Inject]
		public PinchGestureSignal pinchGestureSignal { get; set; }

		[Inject]
		public SwipeGestureSignal swipeGestureSignal { get; set; }

		[Inject]
		public TwoFingerDragGestureSignal twoFingerDragGestureSignal { get; set; }

		protected override void OnRegister()
		{
			base.OnRegister();
			tapRecognizer.OnGesture += tapGestureSignal.Dispatch;
			dragRecognizer.OnGesture += dragGestureSignal.Dispatch;
			pinchRecognizer.OnGesture += pinchGestureSignal.Dispatch;
			swipeRecognizer.OnGesture += swipeGestureSignal.Dispatch;
			twoFingerDragRecognizer.OnGesture += twoFingerDragGestureSignal.Dispatch;
		}

		protected override void OnUnRegister()
		{
			// Removes the same handlers added on register, before the base unregistration runs.
			tapRecognizer.OnGesture -= tapGestureSignal.Dispatch;
			dragRecognizer.OnGesture -= dragGestureSignal.Dispatch;
			pinchRecognizer.OnGesture -= pinchGestureSignal.Dispatch;
			swipeRecognizer.OnGesture -= swipeGestureSignal.Dispatch;
			twoFingerDragRecognizer.OnGesture -= twoFingerDragGestureSignal.Dispatch;
			base.OnUnRegister();
		}
	}
}

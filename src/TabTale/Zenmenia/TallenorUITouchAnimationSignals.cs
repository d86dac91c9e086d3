/*
 * StrangeIoC signals pass a UI element's Transform on touch down and touch up. The command takes
 * an injected Transform and resets its local scale to one.
 */
using UnityEngine;

namespace TabTale.Zenmenia
{
	public class GameUITouchDownAnimationSignal: strange.extensions.signal.impl.Signal<Transform>
	{
	}
	
	public class GameUITouchUpAnimationSignal: strange.extensions.signal.impl.Signal<Transform>
	{
	}
	
	
	public class GameUITouchUpAnimationCommand : strange.extensions.command.impl.Command
	{
		[Inject] 
		public Transform transform { get; set; }
		
		public override void Execute()
		{
			transform.localScale = Vector3.one;
		}
		
	}
	

	
}

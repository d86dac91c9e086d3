/*
 * Command that sets an injected Transform's scale to 1.1 on every axis, an absolute value that
 * discards the previous scale.
 */
using strange.extensions.command.impl;
using TabTale;
using UnityEngine;

namespace TabTale.Zenmenia
{
	public class GameUITouchDownAnimationCommand : Command
	{		
		[Inject]
		public Transform transform{get;set;}

		#region implemented abstract members of Command
		
		public override void Execute ()
		{
			transform.localScale = Vector3.one * 1.1f;
		}
		#endregion
	}
}

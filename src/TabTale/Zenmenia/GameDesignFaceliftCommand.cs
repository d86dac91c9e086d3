/*
 * Strange injects the character type, controller, game data and morph signal before Execute runs;
 * Execute checks the controller's character transform, then dispatches once for each weight that
 * gameData lists for that character type.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TabTale.Zenmenia 
{
	/// <summary>
	/// Sends each of the role's facelift weights, per morph type and channel, to the morph command.
	/// </summary>
	public class GameDesignFaceliftCommand : strange.extensions.command.impl.Command 
	{
		[Inject]
		public GameCharacterTypes characterType { get; set; }
		
		[Inject]
		public GameCharacterController curCharacterController { get; set; }
		
		[Inject]
		public GameData gameData { get; set; }
		
		[Inject]
		public GameMegaMorphSignal megaMorphSignal { get; set; }

		public override void Execute ()
		{
			// Without a character transform, an error is logged and no weight is dispatched.
			if (curCharacterController.mCharacterTrans == null)
			{
				Debug.LogError("character is null");
				return;
			}
			foreach (KeyValuePair<RoleMegaTypes,float[]> tInfo in gameData.GameDesignFaceliftInfos(characterType))
			{
				for (int i = 0; i < tInfo.Value.Length; i++)
				{
					// i is the channel within the morph type, so an array of three weights is
					// dispatched as channels 0, 1 and 2.
					megaMorphSignal.Dispatch(curCharacterController, tInfo.Key, i, tInfo.Value[i]);
				}
			}
		}
	}
}

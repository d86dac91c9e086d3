/*
 * Sets one morph channel on a character. Among the MegaMorph components under the controller's
 * character transform, the first whose lower-cased object name contains GameData's mapping for the
 * role type gets SetPercent(roleMegaIndex, roleMegaContent). Later matches are left untouched.
 */
using UnityEngine;

namespace TabTale.Zenmenia 
{
	public class GameMegaMorphCommand : strange.extensions.command.impl.Command 
	{

		
		[Inject]
		public GameCharacterController curCharacterController { get; set; }
		
		[Inject]
		public RoleMegaTypes roleMegaType { get; set; }
		
		[Inject]
		public int roleMegaIndex { get; set; }
		
		[Inject]
		public float roleMegaContent { get; set; }
		
		[Inject]
		public GamePlayerDressController dressController { get; set; }
		
		[Inject]
		public GameData gameData { get; set; }


		public override void Execute ()
		{
			MegaMorph[] morphs = curCharacterController.mCharacterTrans.GetComponentsInChildren<MegaMorph>();
			for (int i = 0; i < morphs.Length; i++)
			{
				if (morphs[i].gameObject.name.ToLower().Contains(gameData.MegaMapping(roleMegaType)))
				{
					morphs[i].SetPercent(roleMegaIndex, roleMegaContent);
					break;
				}
			}
			
		}
	}
}

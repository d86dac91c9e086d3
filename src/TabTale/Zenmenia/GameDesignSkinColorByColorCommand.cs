/*
 * Tints a character's skin. Every SkinnedMeshRenderer under the controller's character transform
 * whose lower-cased object name contains "head_" or "body_" gets the colour GameData returns for
 * the injected character type. Other renderers are skipped, and a missing transform only logs an
 * error.
 */
using UnityEngine;

namespace TabTale.Zenmenia 
{
	public class GameDesignSkinColorByColorCommand : strange.extensions.command.impl.Command 
	{
		private static string _headKey = "head_";
		private static string _bodyKey = "body_";
		
		[Inject]
		public GameCharacterTypes characterType { get; set; }
		
		
		
		[Inject]
		public GameCharacterController curCharacterController { get; set; }
		
		[Inject]
		public GameData gameData { get; set; }

		public override void Execute (){
			
			if (curCharacterController.mCharacterTrans == null)
			{
				Debug.LogError("character is null");
				return;
			}
			SkinnedMeshRenderer[] renderers = curCharacterController.mCharacterTrans.GetComponentsInChildren<SkinnedMeshRenderer>();
			for (int i = 0; i < renderers.Length; i++)
			{
				if (!renderers[i].gameObject.name.ToLower().Contains(_headKey) && !renderers[i].gameObject.name.ToLower().Contains(_bodyKey))
				{
					continue;
				}
				// Uses .material, so each renderer gets its own material instance.
				renderers[i].material.color = gameData.GameDesignSkinColorByColor(characterType);
			}
		}
	}
	
	

}// TabTale

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace TabTale.Zenmenia 
{
	/// <summary>
	/// Dresses a doll as the role: its recorded outfit, or the role's design outfit when none is
	/// recorded. Once every cloth is ready the role's face and skin are applied, and for the current
	/// role the finished signal follows.
	/// </summary>
	public class GameRoleCommand : strange.extensions.command.impl.Command 
	{
		[Inject]
		public GameCharacterTypes characterType { get; set; }
		
		[Inject]
		public GameCharacterController curCharacterController { get; set; }
		
		[Inject]
		public bool isCurRole { get; set; }
		
		[Inject]
		public GameData gameData { get; set; }
		
		[Inject]
		public GameDesignFaceliftSignal designFaceSignal { get; set; }
		
		[Inject]
		public GameDesignSkinColorByTextureSignal designSkinSignal { get; set; }
		
		[Inject]
		public GameDesignCharacterFinishedSignal characterFinishedSignal { get; set; }

		public override void Execute ()
		{
			List<string> tDressList = gameData.GetCharacterDressRecord(characterType);
			if (tDressList.Count == 0)
			{
				tDressList = new List<string>(gameData.GameDesignDressInfos(characterType));
			}
			for (int i = 0; i < tDressList.Count; i++)
			{
				curCharacterController.RequestNewClothByDesign(tDressList[i], false);
			}
			// A command is not a MonoBehaviour, so the doll runs the wait.
			Retain();
			curCharacterController.StartCoroutine(WaitAllClothReady());
		}

		private IEnumerator WaitAllClothReady()
		{
			while (!curCharacterController.IsAllClothReady)
			{
				yield return new WaitForEndOfFrame();
			}
			designFaceSignal.Dispatch(characterType, curCharacterController);
			designSkinSignal.Dispatch(characterType, curCharacterController);
			if (isCurRole)
			{
				characterFinishedSignal.Dispatch();
			}
			Release();
		}
	}
}

/*
 * Opens the mini store prefab as a modal window through the modality manager.
 */
using UnityEngine;

namespace TabTale.Zenmenia 
{
	public class GameShowMiniStoreCommand : strange.extensions.command.impl.Command 
	{
		private string mTargetPrefabName = "UIPrefabs/MiniStorePrefab";

		[Inject]
		public IModalityManager modalityManager { get; set; }
		
		[Inject]
		public GameMainController mainCtrl { get; set; }
		
		[Inject]
		public bool isScene { get; set; }
		
		
		public override void Execute ()
		{
			// Skipped only when isScene is true and mainCtrl.getCurSceneLock is false; with
			// isScene false the store always opens.
			if(!mainCtrl.getCurSceneLock&&isScene)
			{
				return;
			}
			
			modalityManager.Add(new AppModalHandle(mTargetPrefabName), true);
		}
	}
}

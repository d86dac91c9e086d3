/*
 * Opens the prefab at UIPrefabs/NormalStorePrefab as a modal window through the modality manager,
 * with no conditions.
 */
using UnityEngine;

namespace TabTale.Zenmenia 
{
	public class GameShowNormalStoreCommand : strange.extensions.command.impl.Command 
	{
		private string mTargetPrefabName = "UIPrefabs/NormalStorePrefab";

		[Inject]
		public IModalityManager modalityManager { get; set; }

		public override void Execute ()
		{
			modalityManager.Add(new AppModalHandle(mTargetPrefabName), true);
		}
	}
}

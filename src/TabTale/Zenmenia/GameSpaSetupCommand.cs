using UnityEngine;

namespace TabTale.Zenmenia 
{
	/// <summary>
	/// Makes the spa character's head the makeup target, as the makeup drag tool does in the makeup scene, so the
	/// steam tool can ray-test the face; the main makeup kit becomes that face kit. The character is at unit scale
	/// while the target is set, and its scale is put back after.
	/// </summary>
	public class GameSpaSetupCommand : strange.extensions.command.impl.Command 
	{
		[Inject]
		public Transform characterTrans { get; set; }

		[Inject]
		public GameMakeupController makeupController { get; set; }

		public override void Execute ()
		{
			Vector3 tScale = characterTrans.localScale;
			characterTrans.localScale = Vector3.one;
			SkinnedMeshRenderer[] tRenderers = characterTrans.GetComponentsInChildren<SkinnedMeshRenderer> ();
			for (int i = 0; i < tRenderers.Length; i++)
			{
				if (tRenderers[i].gameObject.name.Contains ("_head_"))
				{
					makeupController.SetMakeupTarget (tRenderers[i].transform);
					makeupController.mMainMakeupKit = makeupController.mMakeupKit;
					break;
				}
			}
			characterTrans.localScale = tScale;
		}
	}
}

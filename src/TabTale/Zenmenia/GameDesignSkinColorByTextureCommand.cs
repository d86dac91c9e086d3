using UnityEngine;
using System.Collections.Generic;

namespace TabTale.Zenmenia 
{
	/// <summary>
	/// Gives the head and body renderers the role's skin textures.
	/// </summary>
	public class GameDesignSkinColorByTextureCommand : strange.extensions.command.impl.Command 
	{
		[Inject]
		public GameCharacterTypes characterType { get; set; }
		
		[Inject]
		public GameCharacterController curCharacterController { get; set; }
		
		[Inject]
		public GameData gameData { get; set; }

		public override void Execute ()
		{
			Dictionary<RoleMegaTypes,string> tTextureInfos = gameData.GameDesignSkinColorByTexture(characterType);
			if (tTextureInfos == null)
			{
				return;
			}
			if (curCharacterController.mCharacterTrans == null)
			{
				Debug.LogError("character is null");
				return;
			}
			SkinnedMeshRenderer[] renderers = curCharacterController.mCharacterTrans.GetComponentsInChildren<SkinnedMeshRenderer>();
			foreach (KeyValuePair<RoleMegaTypes,string> tInfo in tTextureInfos)
			{
				Texture tTexture = Resources.Load(tInfo.Value, typeof(Texture)) as Texture;
				if (tTexture == null)
				{
					Debug.LogError("can't find " + tInfo.Value);
					continue;
				}
				// Head goes to renderers named "head_", Body to "body_", as in the by-colour command.
				string tKey = tInfo.Key.ToString().ToLower() + "_";
				for (int i = 0; i < renderers.Length; i++)
				{
					if (renderers[i].gameObject.name.ToLower().Contains(tKey))
					{
						// Reading .material gives this renderer its own material instance.
						renderers[i].material.mainTexture = tTexture;
					}
				}
			}
		}
	}
}

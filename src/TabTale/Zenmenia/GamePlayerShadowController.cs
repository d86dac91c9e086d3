/*
 * Spawns a shadow prefab as a child when registered and, every frame, places it under the "doll
 * Spine" child at local height zero plus offsetPos. It also stores the character name from
 * initCharacterSignal when the signalled bone is this object.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace TabTale.Zenmenia
{
	public class GamePlayerShadowController : GameView
	{
		[Inject] public InitCharacterSignal initCharacterSignal {get;set;}

		private string selfCharacterName;
		private string shadowPrefab = "ModelPrefabs/doll_yinying";
		private GameObject shadowObj;
		public Transform shadowFlowTrans;
		public Vector3 offsetPos = Vector3.zero;
		public Vector3 scale = Vector3.one * 0.3f;
		protected override void OnRegister ()
		{
			base.OnRegister ();
			initCharacterSignal.AddListener(InitCharacterEvent);

			InitShodow();
		}
		protected override void OnUnRegister ()
		{
			initCharacterSignal.RemoveListener(InitCharacterEvent);
			base.OnUnRegister ();
		}


		private void Update()
		{
			if(shadowFlowTrans == null)
			{
				return;
			}

			if(shadowObj == null)
			{
				return;
			}

			Vector3 tmpPos = shadowFlowTrans.position;
			shadowObj.transform.position = tmpPos;

			// Copying the spine's world position and then zeroing the local y keeps the shadow on
			// the parent's ground plane directly below the spine.
			tmpPos = shadowObj.transform.localPosition;
			tmpPos.y = 0f;

			tmpPos += offsetPos;
			shadowObj.transform.localPosition = tmpPos;
		}

		private void InitCharacterEvent(TallenorCharacterData pTargetData)
		{
			// Every shadow controller receives the signal, and only the one on the matching bone
			// keeps the name.
			if(pTargetData.targetBoneTrans != this.transform)
			{
				return;
			}
			selfCharacterName = pTargetData.targetPersonName;
		}

		void InitShodow()
		{
			shadowObj = Instantiate(Resources.Load(shadowPrefab, typeof(GameObject))) as GameObject;

			shadowObj.transform.SetParent(transform);
			shadowObj.transform.localScale = scale;
			// If no child with that name exists, Find returns null and Update does nothing.
			shadowFlowTrans = transform.Find("doll Spine");
		}

	}
}

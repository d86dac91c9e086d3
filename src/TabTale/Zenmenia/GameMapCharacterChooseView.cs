/*
 * Shows the head image of the current role: on Start it looks up gameData.curRole in roleDatas and
 * puts that entry's sprite on the Image of the same object.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

namespace TabTale.Zenmenia
{
    public class GameMapCharacterChooseView : GameView
    {
        public RoleHeadData[] roleDatas;
        private Image roleImage;

        #region Inject

        [Inject]
        public GameData gameData { get; set; }

        #endregion

        #region Strange lifecycle

        protected override void Start ()
        {
            base.Start();
            roleImage = transform.GetComponent<Image>();
            // Without an Image nothing changes; if several entries share the role, the last one
            // wins.
            if (roleImage != null)
            {
                for (int i = 0; i < roleDatas.Length; i++)
                {
                    if (roleDatas[i].roleType == gameData.curRole)
                    {
                        roleImage.overrideSprite = roleDatas[i].sprite;
                    }
                }
            }
        }

        #endregion

    }

    /// <summary>
    /// Inspector pair of a role and its head sprite.
    /// </summary>
    [Serializable]
    public class RoleHeadData
    {
        public GameCharacterTypes roleType;
        public Sprite sprite;
    }
}

/*
 * A MonoBehaviour holding one anchor position, Middle by default, that also runs in edit mode.
 */
using UnityEngine;
using strange.extensions.signal.impl;

[ExecuteInEditMode]
public class TallenorUIAnchor : MonoBehaviour
{
	public	UIAnchorPos	anchorPos	= UIAnchorPos.Middle;
}

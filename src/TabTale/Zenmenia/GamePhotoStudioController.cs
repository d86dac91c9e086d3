/*
 * Declares the signals for dragging studio backgrounds and choosing a background type.
 */
using UnityEngine;
using TabTale;
using strange.extensions.signal.impl;
using UnityEngine.UI;

namespace TabTale.Zenmenia{
    public class PhotoStudioBgImageMoveSignal : Signal<Vector3, bool>{}

    public class PhotoInitBgImageByTypeSignal: Signal<PhotoBgType, bool>{}
}

/*
 * Declares a signal carrying a CoverIndex, which each CoverView compares with its own.
 */
using UnityEngine;
using TabTale.Zenmenia;

public class SelectCoverChangeSignal : strange.extensions.signal.impl.Signal<CoverIndex> {}

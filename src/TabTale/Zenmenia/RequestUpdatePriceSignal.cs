/*
 * Declares RequestUpdatePriceSignal, a Signal subclass that carries no arguments.
 */
using UnityEngine;
using strange.extensions.signal.impl;
using strange.extensions.mediation.impl;

namespace TabTale.Zenmenia
{
    public class RequestUpdatePriceSignal : Signal
    {}
}

/*
 * Declares strange signal types that carry gesture events between components. The tap, drag, pinch
 * and swipe signals each carry their gesture object, the two-finger drag signal reuses the
 * DragGesture payload, and EnableFingerGestureSignal carries a bool.
 */
using strange.extensions.signal.impl;


namespace TabTale.Zenmenia {
    public class TapGestureSignal : Signal<TapGesture>
    {
        public TapGestureSignal()
        {
        }
    }
    public class DragGestureSignal : Signal<DragGesture>
    {
        public DragGestureSignal()
        {
        }
    }
    public class PinchGestureSignal : Signal<PinchGesture>
    {
        public PinchGestureSignal()
        {
        }
    }
    public class SwipeGestureSignal : Signal<SwipeGesture>
    {
        public SwipeGestureSignal()
        {
        }
    }
    public class TwoFingerDragGestureSignal : Signal<DragGesture>
    {
        public TwoFingerDragGestureSignal()
        {
        }
    }
    public class EnableFingerGestureSignal : Signal<bool>
    {
        public EnableFingerGestureSignal()
        {
        }
    }
}

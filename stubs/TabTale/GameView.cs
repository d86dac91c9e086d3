// Stand-in for the maker's view base class TabTale.GameView (its framework is not on this machine).
using strange.extensions.mediation.impl;

namespace TabTale
{
	// A StrangeIoC view: OnRegister runs once the context has injected it, OnUnRegister when it is destroyed.
	public class GameView : View
	{
		protected virtual void OnRegister() { }

		protected virtual void OnUnRegister() { }

		internal override void OnContextRegister() { OnRegister(); }

		internal override void OnContextRemove() { OnUnRegister(); }
	}
}

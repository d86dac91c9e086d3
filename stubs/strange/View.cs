// Stand-in for StrangeIoC's mediation View (the library is not on this machine).
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.context.impl;

namespace strange.extensions.mediation.impl
{
	public class View : MonoBehaviour
	{
		static readonly List<View> orphans = new List<View>();
		// Holds this view itself once registered, so a copy made by Instantiate does not count as registered.
		object registeredSelf;
		internal IContext context;

		public bool registeredWithContext
		{
			get { return registeredSelf == this; }
			set { registeredSelf = value ? this : null; }
		}

		// Like StrangeIoC, a view registers when it wakes and, failing that, when it starts.
		protected virtual void Awake() { Register(); }

		protected virtual void Start() { Register(); }

		// Registers with the context of the nearest context view above, else Context.firstContext,
		// else waits for the first context to start.
		void Register()
		{
			if (registeredWithContext) return;
			ContextView cv = null;
			for (Transform t = transform; t != null && cv == null; t = t.parent)
				foreach (ContextView found in t.gameObject.GetComponents<ContextView>()) cv = found;
			IContext c = cv != null && cv.context != null ? cv.context : Context.firstContext;
			if (c == null) { if (!orphans.Contains(this)) orphans.Add(this); return; }
			context = c;
			c.AddView(this);
		}

		protected virtual void OnDestroy()
		{
			orphans.Remove(this);
			if (context != null) context.RemoveView(this);
		}

		internal virtual void OnContextRegister() { }

		internal virtual void OnContextRemove() { }

		internal static List<View> TakeOrphans()
		{
			List<View> r = new List<View>(orphans);
			orphans.Clear();
			return r;
		}
	}
}

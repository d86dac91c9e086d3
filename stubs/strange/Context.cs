// Stand-in for StrangeIoC's contexts and context view (the library is not on this machine).
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;
using strange.extensions.mediation.impl;

namespace strange.extensions.context.api
{
	public interface IContext
	{
		IContext Start();
		void AddView(object view);
		void RemoveView(object view);
		void OnRemove();
	}
}

namespace strange.extensions.context.impl
{
	using strange.extensions.context.api;

	public class Context : IContext
	{
		// The first context made; views with no context view above them register here. Cleared when it is removed.
		public static IContext firstContext;

		public object contextView;
		protected bool autoStartup;

		public Context(object view, bool autoStartup)
		{
			if (firstContext == null) firstContext = this;
			contextView = view;
			this.autoStartup = autoStartup;
			addCoreComponents();
			if (autoStartup) Start();
		}

		public Context(object view) : this(view, true) { }

		protected virtual void addCoreComponents() { }

		protected virtual void mapBindings() { }

		protected virtual void postBindings() { }

		public virtual IContext Start()
		{
			mapBindings();
			postBindings();
			if (autoStartup) Launch();
			return this;
		}

		public virtual void Launch() { }

		public virtual void AddView(object view) { }

		public virtual void RemoveView(object view) { }

		public virtual void OnRemove()
		{
			if (firstContext == this) firstContext = null;
		}
	}

	/// <summary>
	/// No Launch override exists here, so starting dispatches no start event, unlike StrangeIoC's
	/// MVCSContext.
	/// </summary>
	public class MVCSContext : Context
	{
		public IInjectionBinder injectionBinder;
		public CommandBinder commandBinder;
		bool started;
		readonly List<View> waiting = new List<View>();

		public MVCSContext(MonoBehaviour view) : base(view) { }

		public MVCSContext(MonoBehaviour view, bool autoStartup) : base(view, autoStartup) { }

		protected override void addCoreComponents()
		{
			// Only the two binders are made and nothing is bound, while StrangeIoC's MVCSContext
			// also binds the context, its view and its dispatcher and other binders.
			injectionBinder = new InjectionBinder();
			commandBinder = new CommandBinder(injectionBinder);
		}

		// Maps the bindings, then registers the views that came before: those of this context and those that found no context.
		public override IContext Start()
		{
			base.Start();
			started = true;
			List<View> views = new List<View>(waiting);
			waiting.Clear();
			views.AddRange(View.TakeOrphans());
			foreach (View v in views) AddView(v);
			return this;
		}

		public override void AddView(object view)
		{
			View v = view as View;
			if (v == null || v.registeredWithContext) return;
			if (!started) { if (!waiting.Contains(v)) waiting.Add(v); return; }
			v.context = this;
			v.registeredWithContext = true;
			injectionBinder.injector.Inject(v);
			v.OnContextRegister();
		}

		public override void RemoveView(object view)
		{
			View v = view as View;
			if (v == null) return;
			waiting.Remove(v);
			if (!v.registeredWithContext) return;
			v.registeredWithContext = false;
			v.OnContextRemove();
		}
	}

	public class ContextView : MonoBehaviour
	{
		public IContext context { get; set; }

		protected virtual void OnDestroy()
		{
			if (context != null) context.OnRemove();
			context = null;
		}
	}
}

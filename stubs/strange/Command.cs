// Stand-in for StrangeIoC's commands and the signal-command binder (the library is not on this machine).
using System;
using System.Collections.Generic;
using strange.extensions.injector.api;
using strange.extensions.signal.api;
using strange.extensions.signal.impl;

namespace strange.extensions.command.impl
{
	public class Command
	{
		internal CommandBinder binder;

		public bool retain { get; private set; }

		public virtual void Execute() { }

		// Keeps the command alive after Execute returns, until Release.
		public void Retain() { retain = true; }

		public void Release()
		{
			retain = false;
			if (binder != null) binder.Done(this);
		}
	}

	public class CommandBinding
	{
		internal readonly List<Type> commands = new List<Type>();

		public CommandBinding To<T>() where T : Command { commands.Add(typeof(T)); return this; }
	}

	public class CommandBinder
	{
		readonly IInjectionBinder injectionBinder;
		readonly Dictionary<IBaseSignal, CommandBinding> bindings = new Dictionary<IBaseSignal, CommandBinding>();
		readonly HashSet<Command> running = new HashSet<Command>();

		public CommandBinder(IInjectionBinder injectionBinder) { this.injectionBinder = injectionBinder; }

		// The signal is bound as a singleton, so whoever injects it dispatches the instance that runs the commands.
		public CommandBinding Bind<T>() where T : BaseSignal
		{
			injectionBinder.Bind<T>().ToSingleton();
			BaseSignal signal = injectionBinder.GetInstance<T>();
			CommandBinding b;
			if (!bindings.TryGetValue(signal, out b))
			{
				bindings[signal] = b = new CommandBinding();
				signal.baseListener += ReactTo;
			}
			return b;
		}

		// A fresh command per dispatch and command class: payload by type, other members from the bindings, then Execute.
		void ReactTo(IBaseSignal signal, object[] args)
		{
			Type[] types = signal.GetTypes();
			foreach (Type t in bindings[signal].commands.ToArray())
			{
				Command c = (Command)Activator.CreateInstance(t);
				injectionBinder.injector.Inject(c, types, args);
				c.binder = this;
				running.Add(c);
				try { c.Execute(); }
				finally { if (!c.retain) Done(c); }
			}
		}

		internal void Done(Command c) { running.Remove(c); }
	}
}

// Stand-in for StrangeIoC's [Inject] attribute, injection binder and injector (the library is not on this machine).
using System;
using System.Collections.Generic;
using System.Reflection;
using strange.extensions.injector.impl;

// Marks a property (any setter visibility) that the injector fills from the bindings or a command's payload.
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
public class InjectAttribute : Attribute
{
}

namespace strange.extensions.injector.api
{
	public interface IInjectionBinder
	{
		Injector injector { get; }
		InjectionBinding Bind<T>();
		InjectionBinding Bind(Type key);
		T GetInstance<T>();
	}

	public class InjectionException : Exception
	{
		public InjectionException(string message) : base(message) { }
	}
}

namespace strange.extensions.injector.impl
{
	using strange.extensions.injector.api;

	/// <summary>
	/// Bindings here carry no name, so each type has one binding, unlike StrangeIoC, which also
	/// offers ToName and named injection.
	/// </summary>
	public class InjectionBinding
	{
		internal Type type;
		internal object value;
		internal bool hasValue, singleton, injected;

		public InjectionBinding To<T>() { return To(typeof(T)); }

		// A Type names the concrete class to make; anything else is a value.
		public InjectionBinding To(object o)
		{
			Type t = o as Type;
			if (t == null) return ToValue(o);
			if (t != type && !(hasValue && t.IsInstanceOfType(value))) { hasValue = false; value = null; }
			type = t;
			return this;
		}

		public InjectionBinding ToSingleton() { singleton = true; return this; }

		public InjectionBinding ToValue(object o)
		{
			value = o; hasValue = true; singleton = true; injected = false;
			return this;
		}
	}

	public class InjectionBinder : IInjectionBinder
	{
		readonly Dictionary<Type, InjectionBinding> bindings = new Dictionary<Type, InjectionBinding>();
		readonly Injector mInjector;

		public InjectionBinder() { mInjector = new Injector(this); }

		public Injector injector { get { return mInjector; } }

		public InjectionBinding Bind<T>() { return Bind(typeof(T)); }

		// Binding a key again refines its binding, so a singleton already made (e.g. a signal bound to commands) stays the same instance.
		public InjectionBinding Bind(Type key)
		{
			InjectionBinding b;
			if (!bindings.TryGetValue(key, out b)) bindings[key] = b = new InjectionBinding();
			return b;
		}

		public T GetInstance<T>() { return (T)GetInstance(typeof(T)); }

		public object GetInstance(Type key)
		{
			InjectionBinding b;
			if (!bindings.TryGetValue(key, out b)) throw new InjectionException("No injection binding for " + key.FullName);
			if (b.hasValue)
			{
				if (!b.injected) { b.injected = true; mInjector.Inject(b.value); }
				return b.value;
			}
			Type t = b.type ?? key;
			if (t.IsInterface || t.IsAbstract) throw new InjectionException("The binding of " + key.FullName + " names no concrete class");
			object o = mInjector.Create(t);
			if (b.singleton) { b.value = o; b.hasValue = true; b.injected = true; }
			mInjector.Inject(o);
			return o;
		}

		internal bool Has(Type key) { return bindings.ContainsKey(key); }
	}

	public class Injector
	{
		static readonly Dictionary<Type, PropertyInfo[]> setters = new Dictionary<Type, PropertyInfo[]>();
		readonly InjectionBinder binder;

		internal Injector(InjectionBinder binder) { this.binder = binder; }

		internal object Create(Type t)
		{
			if (typeof(UnityEngine.Component).IsAssignableFrom(t))
			{
				UnityEngine.GameObject go = new UnityEngine.GameObject(t.Name);
				UnityEngine.Object.DontDestroyOnLoad(go);
				return go.AddComponent(t);
			}
			ConstructorInfo best = null;
			foreach (ConstructorInfo c in t.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (best == null || c.GetParameters().Length < best.GetParameters().Length) best = c;
			if (best == null) return Activator.CreateInstance(t);
			ParameterInfo[] ps = best.GetParameters();
			object[] args = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++) args[i] = binder.GetInstance(ps[i].ParameterType);
			return best.Invoke(args);
		}

		public object Inject(object target) { return Inject(target, null, null); }

		// Fills target's [Inject] properties: first from the payload by type (in order), else from the bindings.
		internal object Inject(object target, Type[] types, object[] values)
		{
			if (target == null) return null;
			bool[] used = values == null ? null : new bool[values.Length];
			foreach (PropertyInfo p in Setters(target.GetType()))
			{
				int i = Match(p.PropertyType, types, used);
				object v;
				if (i >= 0) { used[i] = true; v = values[i]; }
				else if (!binder.Has(p.PropertyType))
				{
					// A missing binding is logged and the property is left empty, while
					// StrangeIoC's injector throws an InjectionException.
					UnityEngine.Debug.LogError("[strange] No injection binding for " + p.PropertyType.FullName + ": " + target.GetType().FullName + "." + p.Name + " stays empty");
					continue;
				}
				else
				{
					try { v = binder.GetInstance(p.PropertyType); }
					catch (InjectionException e) { UnityEngine.Debug.LogError("[strange] " + e.Message + ": " + target.GetType().FullName + "." + p.Name + " stays empty"); continue; }
				}
				p.SetValue(target, v, null);
			}
			// Methods marked [PostConstruct], which StrangeIoC calls after injecting a target, are
			// never called in this stub.
			return target;
		}

		static int Match(Type t, Type[] types, bool[] used)
		{
			if (types == null) return -1;
			for (int i = 0; i < types.Length; i++) if (!used[i] && types[i] == t) return i;
			for (int i = 0; i < types.Length; i++) if (!used[i] && t.IsAssignableFrom(types[i])) return i;
			return -1;
		}

		static PropertyInfo[] Setters(Type type)
		{
			PropertyInfo[] r;
			lock (setters)
			{
				if (setters.TryGetValue(type, out r)) return r;
				List<Type> chain = new List<Type>();
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
				List<PropertyInfo> list = new List<PropertyInfo>();
				HashSet<string> seen = new HashSet<string>();
				foreach (Type t in chain)
					foreach (PropertyInfo p in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (p.IsDefined(typeof(InjectAttribute), true) && p.GetSetMethod(true) != null && seen.Add(p.Name)) list.Add(p);
				return setters[type] = list.ToArray();
			}
		}
	}
}

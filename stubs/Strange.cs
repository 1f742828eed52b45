// Stand-in for the StrangeIoC framework: a small working replacement of the parts the project
// calls (injection, signals, commands bound to signals, a context on a ContextView, views).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.injector;
using strange.extensions.injector.impl;
using strange.extensions.signal.impl;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public class Inject : Attribute
{
	public object name;
	public Inject() {}
	public Inject(object n) { name = n; }
}

[AttributeUsage(AttributeTargets.Method)]
public class PostConstruct : Attribute {}

namespace strange.extensions.injector
{
	public class InjectionException : Exception
	{
		public InjectionException(string message) : base(message) {}
	}
}

namespace strange.extensions.injector.impl
{
	public class InjectionBinding
	{
		internal Type key;
		internal object name;
		internal Type concrete;
		internal object value;
		internal bool hasValue;
		internal bool singleton;
		readonly InjectionBinder binder;

		internal InjectionBinding(InjectionBinder b, Type k) { binder = b; key = k; concrete = k; }

		public InjectionBinding To<T>() { concrete = typeof(T); return this; }
		public InjectionBinding ToValue(object v) { value = v; hasValue = true; return this; }
		public InjectionBinding ToSingleton() { singleton = true; return this; }
		public InjectionBinding ToName(object n) { binder.Rename(this, n); return this; }
	}

	public class InjectionBinder
	{
		readonly Dictionary<(Type, object), InjectionBinding> bindings = new Dictionary<(Type, object), InjectionBinding>();

		public InjectionBinding Bind<T>() { return Bind(typeof(T)); }

		public InjectionBinding Bind(Type t)
		{
			var b = new InjectionBinding(this, t);
			bindings[(t, null)] = b;
			return b;
		}

		internal void Rename(InjectionBinding b, object n)
		{
			bindings.Remove((b.key, b.name));
			b.name = n;
			bindings[(b.key, n)] = b;
		}

		internal void Restore(InjectionBinding b) { bindings[(b.key, b.name)] = b; }

		public void Unbind(Type t, object name = null) { bindings.Remove((t, name)); }

		public InjectionBinding GetBinding(Type t, object name = null)
		{
			InjectionBinding b;
			return bindings.TryGetValue((t, name), out b) ? b : null;
		}

		public T GetInstance<T>(object name = null) { return (T)GetInstance(typeof(T), name); }

		public object GetInstance(Type t, object name = null)
		{
			InjectionBinding b = GetBinding(t, name);
			if (b == null)
				throw new InjectionException("No binding for " + t.Name + (name == null ? "" : " named " + name));
			if (b.hasValue)
				return b.value;
			object o = Activator.CreateInstance(b.concrete);
			if (b.singleton)
				b.ToValue(o);
			Inject(o);
			return o;
		}

		public object Inject(object target)
		{
			for (Type t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (PropertyInfo p in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					var a = p.GetCustomAttribute<Inject>();
					if (a != null)
						p.SetValue(target, GetInstance(p.PropertyType, a.name));
				}
			}
			foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
			{
				if (m.GetCustomAttribute<PostConstruct>() != null)
					m.Invoke(target, null);
			}
			return target;
		}
	}
}

namespace strange.extensions.signal.impl
{
	public abstract class BaseSignal
	{
		internal abstract Type[] PayloadTypes { get; }
		internal event Action<object[]> BaseListener;
		protected void DispatchBase(params object[] args) { BaseListener?.Invoke(args); }
	}

	public class Signal : BaseSignal
	{
		event Action listener;
		internal override Type[] PayloadTypes { get { return Type.EmptyTypes; } }
		public void AddListener(Action a) { listener -= a; listener += a; }
		public void RemoveListener(Action a) { listener -= a; }
		public void Dispatch() { listener?.Invoke(); DispatchBase(); }
	}

	public class Signal<T> : BaseSignal
	{
		event Action<T> listener;
		internal override Type[] PayloadTypes { get { return new[] { typeof(T) }; } }
		public void AddListener(Action<T> a) { listener -= a; listener += a; }
		public void RemoveListener(Action<T> a) { listener -= a; }
		public void Dispatch(T t) { listener?.Invoke(t); DispatchBase(t); }
	}

	public class Signal<T, U> : BaseSignal
	{
		event Action<T, U> listener;
		internal override Type[] PayloadTypes { get { return new[] { typeof(T), typeof(U) }; } }
		public void AddListener(Action<T, U> a) { listener -= a; listener += a; }
		public void RemoveListener(Action<T, U> a) { listener -= a; }
		public void Dispatch(T t, U u) { listener?.Invoke(t, u); DispatchBase(t, u); }
	}

	public class Signal<T, U, V> : BaseSignal
	{
		event Action<T, U, V> listener;
		internal override Type[] PayloadTypes { get { return new[] { typeof(T), typeof(U), typeof(V) }; } }
		public void AddListener(Action<T, U, V> a) { listener -= a; listener += a; }
		public void RemoveListener(Action<T, U, V> a) { listener -= a; }
		public void Dispatch(T t, U u, V v) { listener?.Invoke(t, u, v); DispatchBase(t, u, v); }
	}
}

namespace strange.extensions.command.api
{
	public interface ICommand
	{
		void Execute();
	}
}

namespace strange.extensions.command.impl
{
	/// <summary>
	/// This stub Command has only Execute; StrangeIoC's Command also offers Retain, Release and
	/// Fail for work that finishes later.
	/// </summary>
	public class Command : ICommand
	{
		public virtual void Execute() {}
	}

	public class CommandBinding
	{
		internal readonly List<Type> commands = new List<Type>();
		public CommandBinding To<T>() where T : ICommand { commands.Add(typeof(T)); return this; }
	}

	/// <summary>Binds signals to commands: each dispatch makes a new command, injects its payload by type, runs it.</summary>
	public class SignalCommandBinder
	{
		readonly InjectionBinder injectionBinder;
		readonly Dictionary<Type, CommandBinding> bindings = new Dictionary<Type, CommandBinding>();

		public SignalCommandBinder(InjectionBinder binder) { injectionBinder = binder; }

		public CommandBinding Bind<T>() where T : BaseSignal
		{
			CommandBinding b;
			if (bindings.TryGetValue(typeof(T), out b))
				return b;
			b = new CommandBinding();
			bindings[typeof(T)] = b;
			if (injectionBinder.GetBinding(typeof(T)) == null)
				injectionBinder.Bind<T>().ToSingleton();
			var signal = (BaseSignal)injectionBinder.GetInstance(typeof(T));
			signal.BaseListener += args => Run(signal, b, args);
			return b;
		}

		void Run(BaseSignal signal, CommandBinding b, object[] args)
		{
			Type[] types = signal.PayloadTypes;
			foreach (Type c in b.commands)
			{
				var saved = types.Select(t => injectionBinder.GetBinding(t)).ToArray();
				// Two payload values of one type both bind that type here, and the second replaces
				// the first; StrangeIoC itself throws a SignalException for this.
				for (int i = 0; i < types.Length; i++)
					injectionBinder.Bind(types[i]).ToValue(args[i]);
				try
				{
					var command = (ICommand)Activator.CreateInstance(c);
					injectionBinder.Inject(command);
					command.Execute();
				}
				finally
				{
					for (int i = 0; i < types.Length; i++)
					{
						injectionBinder.Unbind(types[i]);
						if (saved[i] != null)
							injectionBinder.Restore(saved[i]);
					}
				}
			}
		}
	}
}

namespace strange.extensions.context.api
{
	/// <summary>
	/// Only CONTEXT_VIEW exists here; StrangeIoC's ContextKeys also holds CONTEXT,
	/// CONTEXT_DISPATCHER and CROSS_CONTEXT_DISPATCHER.
	/// </summary>
	public enum ContextKeys
	{
		CONTEXT_VIEW,
	}
}

namespace strange.extensions.context.impl
{
	public class ContextView : UnityEngine.MonoBehaviour
	{
		public MVCSContext context { get; set; }
	}

	/// <summary>A context on a ContextView: mapBindings, then postBindings; later views are injected through it.</summary>
	public class MVCSContext
	{
		public static MVCSContext firstContext;

		public UnityEngine.GameObject contextView { get; private set; }
		public InjectionBinder injectionBinder { get; private set; }
		public SignalCommandBinder commandBinder { get; private set; }

		/// <summary>
		/// This constructor does not call Start, so the caller must; StrangeIoC's contexts start
		/// themselves when constructed unless told otherwise.
		/// </summary>
		public MVCSContext(UnityEngine.MonoBehaviour view)
		{
			contextView = view.gameObject;
			injectionBinder = new InjectionBinder();
			commandBinder = new SignalCommandBinder(injectionBinder);
			if (firstContext == null || firstContext.contextView == null)
				firstContext = this;
			((ContextView)view).context = this;
		}

		public MVCSContext Start()
		{
			injectionBinder.Bind<UnityEngine.GameObject>().ToValue(contextView).ToName(ContextKeys.CONTEXT_VIEW);
			mapBindings();
			postBindings();
			return this;
		}

		protected virtual void mapBindings() {}
		protected virtual void postBindings() {}

		public void AddView(object view) { injectionBinder.Inject(view); }
	}
}

namespace strange.extensions.mediation.impl
{
	/// <summary>A behaviour that its context injects when it awakes.</summary>
	public class View : UnityEngine.MonoBehaviour
	{
		public bool registeredWithContext { get; set; }

		protected virtual void Awake()
		{
			// This stub always uses the first context; StrangeIoC first looks for a ContextView
			// among the view's parents and falls back to the first context.
			var c = strange.extensions.context.impl.MVCSContext.firstContext;
			if (c != null && !registeredWithContext)
			{
				registeredWithContext = true;
				c.AddView(this);
			}
		}

		/// <summary>
		/// Empty in this stub; StrangeIoC's View tries again here to register with a context if
		/// Awake did not.
		/// </summary>
		protected virtual void Start() {}

		/// <summary>
		/// Empty in this stub; StrangeIoC's View removes itself from its context here.
		/// </summary>
		protected virtual void OnDestroy() {}
	}
}

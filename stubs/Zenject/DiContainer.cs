// Stand-in for Zenject's DiContainer: a real container. Bindings are looked up by contract type and
// id; Inject fills [Inject]/[InjectOptional] fields, properties and methods, base class first.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
	public class ZenjectException : Exception
	{
		public ZenjectException(string message) : base(message)
		{
		}
	}

	public class DiContainer
	{
		internal sealed class Binding
		{
			public Type Concrete;
			public object Id;
			public object Instance;
			public bool HasInstance;
			public bool NonLazy;
			public Object Prefab;
		}

		readonly Dictionary<(Type, object), Binding> Bindings = new Dictionary<(Type, object), Binding>();
		readonly List<object> InjectQueue = new List<object>();

		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public DiContainer()
		{
			Bind<DiContainer>().FromInstance(this);
		}

		public ConcreteIdBinder<TContract> Bind<TContract>()
		{
			var binding = new Binding { Concrete = typeof(TContract) };
			return new ConcreteIdBinder<TContract>(this, binding, typeof(TContract));
		}

		/// <summary>One shared instance of T, resolved as T and as each interface it has.</summary>
		public ConcreteIdBinder<T> BindInterfacesAndSelfTo<T>()
		{
			var binder = Bind<T>();
			foreach (var contract in typeof(T).GetInterfaces()) binder.AlsoAs(contract);
			return binder;
		}

		/// <summary>An instance bound from outside is injected when the roots are resolved.</summary>
		public void QueueForInject(object instance) => InjectQueue.Add(instance);

		/// <summary>Binds the factory class of TValue (a PlaceholderFactory&lt;TValue&gt;) as one shared factory.</summary>
		public ConcreteIdBinder<TFactory> BindFactory<TValue, TFactory>() where TFactory : PlaceholderFactory<TValue> => Bind<TFactory>();

		internal void Register(Type contract, Binding binding, object oldId)
		{
			if (Bindings.TryGetValue((contract, oldId), out var old) && old == binding) Bindings.Remove((contract, oldId));
			// A later binding with the same contract and id replaces the earlier one here, whereas
			// Zenject keeps every binding, and a List<T> injection receives all of them.
			Bindings[(contract, binding.Id)] = binding;
		}

		public bool HasBinding(Type contract, object id = null) => Bindings.ContainsKey((contract, id));

		public T Resolve<T>() => (T)Resolve(typeof(T));

		public object Resolve(Type contract, object id = null)
		{
			if (!Bindings.TryGetValue((contract, id), out var binding))
			{
				throw new ZenjectException($"Unable to resolve '{contract.Name}'" + (id == null ? "" : $" with ID '{id}'"));
			}
			// The first instance is kept for every later resolve, whatever scope was named; in
			// Zenject, a binding given no scope is transient and builds a new instance on each
			// resolve.
			if (!binding.HasInstance)
			{
				binding.Instance = binding.Prefab != null ? InstantiatePrefab(binding.Prefab) : Instantiate(binding.Concrete);
				binding.HasInstance = true;
			}
			return binding.Instance;
		}

		/// <summary>Creates every binding marked NonLazy, as the scene context does after installing.</summary>
		public void ResolveRoots()
		{
			foreach (var instance in InjectQueue) Inject(instance);
			InjectQueue.Clear();
			foreach (var entry in Bindings.Where(entry => entry.Value.NonLazy).ToList())
			{
				Resolve(entry.Key.Item1, entry.Key.Item2);
			}
		}

		/// <summary>A new injected instance: a component on a new game object (injected before Awake), an asset, or a plain object.</summary>
		public object Instantiate(Type concrete)
		{
			if (typeof(Component).IsAssignableFrom(concrete))
			{
				var gameObject = new GameObject(concrete.Name);
				gameObject.SetActive(false);
				var component = gameObject.AddComponent(concrete);
				Inject(component);
				gameObject.SetActive(true);
				return component;
			}
			var instance = typeof(ScriptableObject).IsAssignableFrom(concrete) ? ScriptableObject.CreateInstance(concrete) : Activator.CreateInstance(concrete, true);
			Inject(instance);
			return instance;
		}

		/// <summary>A copy of the prefab's component, made inactive, injected, then activated.</summary>
		object InstantiatePrefab(Object prefab)
		{
			var component = (Component)Object.Instantiate(prefab);
			component.gameObject.SetActive(false);
			foreach (var behaviour in component.GetComponentsInChildren<MonoBehaviour>(true)) Inject(behaviour);
			component.gameObject.SetActive(true);
			return component;
		}

		public void Inject(object target)
		{
			var hierarchy = new List<Type>();
			for (var t = target.GetType(); t != null && t != typeof(object); t = t.BaseType) hierarchy.Insert(0, t);
			foreach (var type in hierarchy)
			{
				foreach (var field in type.GetFields(Members))
				{
					var attribute = field.GetCustomAttribute<InjectAttribute>();
					if (attribute != null && TryResolveMember(field.FieldType, attribute, target, field.Name, out var value)) field.SetValue(target, value);
				}
				foreach (var property in type.GetProperties(Members))
				{
					var attribute = property.GetCustomAttribute<InjectAttribute>();
					if (attribute != null && TryResolveMember(property.PropertyType, attribute, target, property.Name, out var value)) property.SetValue(target, value);
				}
				foreach (var method in type.GetMethods(Members).Where(method => method.IsDefined(typeof(InjectAttribute))))
				{
					var arguments = method.GetParameters().Select(parameter =>
					{
						var attribute = parameter.GetCustomAttribute<InjectAttribute>() ?? new InjectAttribute();
						TryResolveMember(parameter.ParameterType, attribute, target, parameter.Name, out var value);
						return value;
					}).ToArray();
					method.Invoke(target, arguments);
				}
			}
		}

		bool TryResolveMember(Type type, InjectAttribute attribute, object target, string member, out object value)
		{
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(LazyInject<>))
			{
				value = Activator.CreateInstance(type, this, attribute.Id);
				return true;
			}
			if (HasBinding(type, attribute.Id))
			{
				value = Resolve(type, attribute.Id);
				return true;
			}
			value = null;
			if (attribute.Optional) return false;
			throw new ZenjectException($"Unable to resolve '{type.Name}'" + (attribute.Id == null ? "" : $" with ID '{attribute.Id}'") + $" while injecting {target.GetType().Name}.{member}");
		}
	}

	/// <summary>The fluent binding: Bind&lt;T&gt;().WithId(id).To&lt;C&gt;().FromInstance(x).AsSingle().NonLazy().</summary>
	public class ConcreteIdBinder<TContract>
	{
		readonly DiContainer Container;
		readonly DiContainer.Binding Binding;
		readonly List<Type> Contracts = new List<Type>();

		internal ConcreteIdBinder(DiContainer container, DiContainer.Binding binding, Type contract)
		{
			Container = container;
			Binding = binding;
			AlsoAs(contract);
		}

		internal void AlsoAs(Type contract)
		{
			Contracts.Add(contract);
			Container.Register(contract, Binding, Binding.Id);
		}

		public ConcreteIdBinder<TContract> WithId(object id)
		{
			var oldId = Binding.Id;
			Binding.Id = id;
			foreach (var contract in Contracts) Container.Register(contract, Binding, oldId);
			return this;
		}

		public ConcreteIdBinder<TContract> To<TConcrete>() where TConcrete : TContract
		{
			Binding.Concrete = typeof(TConcrete);
			return this;
		}

		public ConcreteIdBinder<TContract> FromInstance(TContract instance)
		{
			Binding.Instance = instance;
			Binding.HasInstance = true;
			return this;
		}

		/// <summary>The instance is a copy of the prefab (a component of the world), injected before it wakes.</summary>
		public ConcreteIdBinder<TContract> FromComponentInNewPrefab(Object prefab)
		{
			Binding.Prefab = prefab;
			return this;
		}

		/// <summary>Every binding here is a single instance; kept for the fluent form.</summary>
		public ConcreteIdBinder<TContract> AsSingle() => this;

		public ConcreteIdBinder<TContract> NonLazy()
		{
			Binding.NonLazy = true;
			return this;
		}
	}
}

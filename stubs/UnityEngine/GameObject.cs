// Stand-in for the engine's UnityEngine.GameObject: components, children and active state, with the
// engine's life-cycle messages sent as it would send them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		readonly List<Component> Components = new List<Component>();
		bool ActiveSelf = true;

		public Transform transform { get; }

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			// Every game object gets a RectTransform here, unlike Unity, where a new game object
			// gets a plain Transform.
			transform = new RectTransform { gameObject = this };
			Components.Add(transform);
		}

		public bool activeSelf => ActiveSelf;

		public bool activeInHierarchy => ActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (ActiveSelf == value)
			{
				return;
			}
			bool wasActive = activeInHierarchy;
			ActiveSelf = value;
			OnHierarchyActivationChanged(wasActive);
		}

		internal void OnHierarchyActivationChanged(bool wasActive)
		{
			if (wasActive == activeInHierarchy)
			{
				return;
			}
			foreach (var gameObject in ActiveSubtree())
			{
				foreach (var behaviour in gameObject.Components.OfType<Behaviour>().ToList())
				{
					if (wasActive)
					{
						Engine.Disable(behaviour);
						Engine.StopCoroutines(behaviour);
					}
					else
					{
						Engine.Awake(behaviour);
						if (behaviour.enabled) Engine.Enable(behaviour);
					}
				}
			}
		}

		/// <summary>This object and the descendants whose own active flags are all set.</summary>
		IEnumerable<GameObject> ActiveSubtree()
		{
			yield return this;
			foreach (Transform child in transform.Children.ToList())
			{
				if (child.gameObject.ActiveSelf)
				{
					foreach (var gameObject in child.gameObject.ActiveSubtree()) yield return gameObject;
				}
			}
		}

		IEnumerable<GameObject> Subtree(bool includeInactive)
		{
			yield return this;
			foreach (Transform child in transform.Children.ToList())
			{
				if (includeInactive || child.gameObject.ActiveSelf)
				{
					foreach (var gameObject in child.gameObject.Subtree(includeInactive)) yield return gameObject;
				}
			}
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				return transform;
			}
			var component = (Component)Activator.CreateInstance(type, true);
			component.gameObject = this;
			Components.Add(component);
			if (activeInHierarchy && component is Behaviour behaviour)
			{
				Engine.Awake(behaviour);
				if (behaviour.enabled && !behaviour.IsDestroyed) Engine.Enable(behaviour);
			}
			return component;
		}

		public T GetComponent<T>() => Components.OfType<T>().FirstOrDefault();

		public T[] GetComponents<T>() => Components.OfType<T>().ToArray();

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
			(includeInactive || activeInHierarchy ? Subtree(includeInactive) : Enumerable.Empty<GameObject>())
				.SelectMany(gameObject => gameObject.Components.OfType<T>()).ToArray();

		internal void RemoveComponent(Component component)
		{
			if (component is Behaviour behaviour)
			{
				Engine.Disable(behaviour);
				Engine.StopCoroutines(behaviour);
				Engine.SendDestroy(behaviour);
			}
			Components.Remove(component);
		}

		internal void DestroyHierarchy()
		{
			if (activeInHierarchy)
			{
				bool wasActive = true;
				ActiveSelf = false;
				OnHierarchyActivationChanged(wasActive);
			}
			foreach (var gameObject in Subtree(true).ToList())
			{
				foreach (var component in gameObject.Components.ToList())
				{
					gameObject.RemoveComponent(component);
					component.IsDestroyed = true;
				}
				gameObject.IsDestroyed = true;
			}
			transform.SetParent(null);
		}
	}
}

// Stand-in for the engine's UnityEngine.Object: a named engine object that reads as null once destroyed.
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		string ObjectName;
		internal bool IsDestroyed;
		internal bool AwakeSent, EnableSent, StartSent;

		public virtual string name { get => ObjectName; set => ObjectName = value; }

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.IsDestroyed;

		public static implicit operator bool(Object o) => !IsNull(o);

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a), bNull = IsNull(b);
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);

		public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);

		public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

		public override string ToString() => $"{name} ({GetType().Name})";

		public static void DestroyImmediate(Object obj) => Destroy(obj);

		/// <summary>Destroys at once: components and game objects get OnDisable/OnDestroy as the engine sends them.</summary>
		public static void Destroy(Object obj)
		{
			if (IsNull(obj))
			{
				return;
			}
			switch (obj)
			{
				case GameObject gameObject: gameObject.DestroyHierarchy(); break;
				case Transform transform: transform.gameObject.DestroyHierarchy(); break;
				case Component component: component.gameObject.RemoveComponent(component); break;
				case ScriptableObject scriptable: Engine.Disable(scriptable); Engine.SendDestroy(scriptable); break;
			}
			obj.IsDestroyed = true;
		}

		/// <summary>
		/// A copy of a component on a new game object, as active as the original's, or of an asset, woken as
		/// a new one: its serialized fields are copied (references stay shared).
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			if (original is ScriptableObject asset)
			{
				var copied = ScriptableObject.CreateInstanceWithoutAwake(asset.GetType());
				copied.name = asset.name;
				foreach (var field in Engine.SerializedFields(asset.GetType())) field.SetValue(copied, field.GetValue(asset));
				Engine.Awake(copied);
				return (T)(Object)copied;
			}
			if (!(original is Component component)) throw new System.NotSupportedException("only a component or an asset is copied here");
			var gameObject = new GameObject(component.name);
			gameObject.SetActive(false);
			var copy = gameObject.AddComponent(component.GetType());
			foreach (var field in Engine.SerializedFields(component.GetType())) field.SetValue(copy, field.GetValue(component));
			gameObject.SetActive(component.gameObject.activeSelf);
			return (T)(Object)copy;
		}

		/// <summary>
		/// A copy of a game object (its components with their serialized fields, and its children) under
		/// the parent, as active as the original.
		/// </summary>
		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			if (!(original is GameObject gameObject)) throw new System.NotSupportedException("only a game object is copied under a parent here");
			var copy = Copy(gameObject);
			copy.transform.SetParent(parent);
			copy.SetActive(gameObject.activeSelf);
			return (T)(Object)copy;
		}

		/// <summary>An inactive copy of the object and its children.</summary>
		static GameObject Copy(GameObject original)
		{
			var copy = new GameObject(original.name);
			copy.SetActive(false);
			foreach (var component in original.GetComponents<Component>())
			{
				var added = copy.AddComponent(component.GetType());
				foreach (var field in Engine.SerializedFields(component.GetType())) field.SetValue(added, field.GetValue(component));
			}
			if (original.transform is RectTransform from && copy.transform is RectTransform to)
			{
				to.localPosition = from.localPosition;
				to.rotation = from.rotation;
				to.rect = from.rect;
				to.sizeDelta = from.sizeDelta;
				to.anchorMin = from.anchorMin;
				to.anchorMax = from.anchorMax;
				to.pivot = from.pivot;
				to.anchoredPosition = from.anchoredPosition;
			}
			foreach (Transform child in original.transform)
			{
				var childCopy = Copy(child.gameObject);
				childCopy.transform.SetParent(copy.transform);
				childCopy.SetActive(child.gameObject.activeSelf);
			}
			return copy;
		}
	}
}

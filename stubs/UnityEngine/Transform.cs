// Stand-in for the engine's UnityEngine.Transform: the parent/child hierarchy of game objects.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		Transform Parent;
		internal readonly List<Transform> Children = new List<Transform>();

		public Transform parent { get => Parent; set => SetParent(value); }

		public int childCount => Children.Count;

		public Vector3 localPosition { get; set; }

		public void SetParent(Transform newParent)
		{
			bool wasActive = gameObject.activeInHierarchy;
			Parent?.Children.Remove(this);
			Parent = newParent;
			Parent?.Children.Add(this);
			gameObject.OnHierarchyActivationChanged(wasActive);
		}

		public Transform GetChild(int index) => Children[index];

		public int GetSiblingIndex() => Parent == null ? 0 : Parent.Children.IndexOf(this);

		public IEnumerator GetEnumerator() => Children.ToArray().GetEnumerator();
	}
}

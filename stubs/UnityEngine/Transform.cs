// Stand-in for the engine's UnityEngine.Transform: the parent/child hierarchy of game objects.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps each transform's parent and ordered child list in step; position and localPosition are
	/// separate values here, unlike Unity, where setting one moves the other.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		Transform Parent;
		internal readonly List<Transform> Children = new List<Transform>();

		public Transform parent { get => Parent; set => SetParent(value); }

		public int childCount => Children.Count;

		public Vector3 localPosition { get; set; }

		public Vector3 position { get; set; }

		public Quaternion rotation { get; set; } = Quaternion.identity;

		public void SetPositionAndRotation(Vector3 newPosition, Quaternion newRotation)
		{
			position = newPosition;
			rotation = newRotation;
		}

		/// <summary>Turns the object by these angles in degrees, about its own axes.</summary>
		public void Rotate(Vector3 eulers) => rotation = rotation * Quaternion.Euler(eulers);

		public void Rotate(float xAngle, float yAngle, float zAngle) => Rotate(new Vector3(xAngle, yAngle, zAngle));

		public void SetParent(Transform newParent)
		{
			bool wasActive = gameObject.activeInHierarchy;
			Parent?.Children.Remove(this);
			Parent = newParent;
			Parent?.Children.Add(this);
			gameObject.OnHierarchyActivationChanged(wasActive);
		}

		public int GetSiblingIndex() => Parent == null ? 0 : Parent.Children.IndexOf(this);

		public IEnumerator GetEnumerator() => Children.ToArray().GetEnumerator();
	}
}

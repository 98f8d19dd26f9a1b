// Stand-in for the engine's UnityEngine.Vector2: a 2D vector of floats.
using System.Globalization;

namespace UnityEngine
{
	/// <summary>
	/// A 2D float vector; == compares exactly here, unlike Unity, which allows a tiny tolerance.
	/// </summary>
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero => new Vector2(0f, 0f);

		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);

		public static bool operator ==(Vector2 a, Vector2 b) => a.x == b.x && a.y == b.y;

		public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);

		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);

		public override bool Equals(object other) => other is Vector2 v && this == v;

		public override int GetHashCode() => (x, y).GetHashCode();

		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y);
	}
}

// Stand-in for the engine's UnityEngine.Vector2Int: a grid position.
namespace UnityEngine
{
	public struct Vector2Int
	{
		public int x, y;

		public Vector2Int(int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		public override string ToString() => $"({x}, {y})";
	}
}

// Stand-in for the engine's RectOffset: the four paddings of a layout.
namespace UnityEngine
{
	public class RectOffset
	{
		public int left;
		public int right;
		public int top;
		public int bottom;

		public override string ToString() => $"RectOffset (l:{left} r:{right} t:{top} b:{bottom})";
	}
}

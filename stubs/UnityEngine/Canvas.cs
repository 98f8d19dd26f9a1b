// Stand-in for the engine's UnityEngine.Canvas: a layer of the interface; with overrideSorting its own
// sortingOrder says what it is drawn over.
namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		public bool overrideSorting { get; set; }

		public int sortingOrder { get; set; }
	}
}

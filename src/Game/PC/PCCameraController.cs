namespace PC
{
	/// <summary>The game camera's rig: the structure it is focused on (it moves there).</summary>
	public class PCCameraController
	{
		/// <summary>The structure the camera looks at; none until it is focused on one.</summary>
		public PCStructureInstance FocusedStructure { get; private set; }

		public void FocusOn(PCStructureInstance structure) => FocusedStructure = structure;
	}
}

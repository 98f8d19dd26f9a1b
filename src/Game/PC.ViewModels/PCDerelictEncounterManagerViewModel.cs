namespace PC.ViewModels
{
	/// <summary>The encounter list's part that follows the manager: it redraws when the visited modules change.</summary>
	public partial class PCDerelictEncounterManagerViewModel
	{
		void BindToEvents()
		{
			if (Model) Model.EventNonSerializedVisitedModulesChanged += InvokeEventModelViewChanged;
		}

		void UnbindFromEvents()
		{
			if (Model) Model.EventNonSerializedVisitedModulesChanged -= InvokeEventModelViewChanged;
		}
	}
}

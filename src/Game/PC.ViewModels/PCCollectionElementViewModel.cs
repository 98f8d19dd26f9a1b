using VM.MVVM;

namespace PC.ViewModels
{
	/// <summary>
	/// An element of a UI collection that shows its separator unless it is the last element;
	/// PCViewModelCollectionElementsSetter marks it.
	/// </summary>
	public class PCCollectionElementViewModel : MVVMViewModel, IPCCollectionElement
	{
		bool IsLast;

		public bool IsLastCollectionElement
		{
			get => IsLast;
			set
			{
				IsLast = value;
				InvokeEventModelViewChanged();
			}
		}

		[MVVMBiding] public bool ShowSeparator => !IsLast;

		protected override bool IsModelNotNull() => true;
	}
}

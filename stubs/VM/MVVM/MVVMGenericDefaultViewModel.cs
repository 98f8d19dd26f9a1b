// Stand-in for the VM framework's MVVMGenericDefaultViewModel<T>: a view model over one model object;
// IsSet tells whether Set has given it one.
namespace VM.MVVM
{
	public abstract class MVVMGenericDefaultViewModel<T> : MVVMViewModel
	{
		public T Model { get; protected set; }

		protected bool IsSet { get; private set; }

		public virtual void Set(T model)
		{
			Model = model;
			IsSet = true;
			InvokeEventModelViewChanged();
		}

		protected override bool IsModelNotNull() => Model != null;
	}
}

// Stand-in for the VM framework's MVVMGenericDefaultViewModel<T>: a view model over one model object.
namespace VM.MVVM
{
	public abstract class MVVMGenericDefaultViewModel<T> : MVVMViewModel
	{
		public T Model { get; protected set; }

		public virtual void Set(T model)
		{
			Model = model;
			InvokeEventModelViewChanged();
		}

		protected override bool IsModelNotNull() => Model != null;
	}
}

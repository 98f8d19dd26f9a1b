// Stand-in for the VM framework's MVVMBindGeneric<T>: a view bound to one view model; it redraws
// (OnViewModelChanged) whenever the view model changes while the view is enabled.
using UnityEngine;

namespace VM.MVVM
{
	public abstract class MVVMBindGeneric<T> : MonoBehaviour where T : MVVMViewModel
	{
		[SerializeField] T _ViewModel;

		public T ViewModel => _ViewModel;

		protected abstract void OnViewModelChanged();

		void OnEnable()
		{
			if (_ViewModel == null) return;
			_ViewModel.EventViewModelChanged += Redraw;
			Redraw();
		}

		void OnDisable()
		{
			if (_ViewModel != null) _ViewModel.EventViewModelChanged -= Redraw;
		}

		void Redraw()
		{
			if (_ViewModel.CanBind()) OnViewModelChanged();
		}
	}
}

/*
 * Tracks whether a Scrollbar sits at either end and exposes which scroll arrows to show. Set runs
 * on enable, reads the current value and re-attaches one value-changed listener; OnDisable raises
 * EventOnDisable and detaches. Ends are mapped by direction: for LeftToRight and TopToBottom a
 * value near 0 is the minimum, and for the reversed directions it is the maximum.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using VM.MVVM;

namespace PC
{
	[MVVMBiding]
	public class PCScrollbarStateViewModel : MVVMViewModel
	{
		[SerializeField]
		private Scrollbar Scrollbar;
        
		public UnityEvent EventOnDisable;
		private bool ScrollbarOnMin { get; set; }
		private bool ScrollbarOnMax { get; set; }

		[MVVMBiding]
		public bool ShowMinArrow => !ScrollbarOnMin;

		[MVVMBiding]
		public bool ShowMaxArrow => !ScrollbarOnMax;

		private void OnEnable()
		{
			Set();
		}

		public void Set()
		{
			if (!IsModelNotNull())
			{
				return;
			}

			CheckScrollbarValueAndSetState(Scrollbar.value);
			InvokeEventModelViewChanged();

			// Unbinding first keeps a single listener when Set runs more than once.
			UnbindFromEvents();
			BindToEvents();
		}

		private void CheckScrollbarValueAndSetState(float value)
		{
			// Values within 0.001 of an end count as reaching it, so 0.9995 is treated as the far
			// end.
			if (value <= 0.001)
			{
				if (Scrollbar.direction == Scrollbar.Direction.LeftToRight || Scrollbar.direction == Scrollbar.Direction.TopToBottom)
				{
					ScrollbarOnMin = true;
					ScrollbarOnMax = false;
				}
				else
				{
					ScrollbarOnMax = true;
					ScrollbarOnMin = false;
				}

				InvokeEventModelViewChanged();
			}
			else if (value >= 0.999)
			{
				if (Scrollbar.direction == Scrollbar.Direction.LeftToRight || Scrollbar.direction == Scrollbar.Direction.TopToBottom)
				{
					ScrollbarOnMax = true;
					ScrollbarOnMin = false;
				}
				else
				{
					ScrollbarOnMin = true;
					ScrollbarOnMax = false;
				}

				InvokeEventModelViewChanged();
			}
			else if (ScrollbarOnMin || ScrollbarOnMax)
			{
				// Notifies only when leaving an end, not on every mid-range scroll.
				ScrollbarOnMax = false;
				ScrollbarOnMin = false;
				InvokeEventModelViewChanged();
			}
		}

		private void BindToEvents()
		{
			Scrollbar.onValueChanged.AddListener(CheckScrollbarValueAndSetState);
		}

		private void UnbindFromEvents()
		{
			Scrollbar.onValueChanged.RemoveListener(CheckScrollbarValueAndSetState);
		}

		private void OnDisable()
		{
			EventOnDisable?.Invoke();
			
			UnbindFromEvents();
		}

		protected override bool IsModelNotNull()
		{
			return (bool)Scrollbar;
		}
	}
}

using System.Collections.Generic;

namespace PC
{
	/// <summary>An int value's change event whose listeners are objects, not delegates.</summary>
	public class PCIntChangedEvent
	{
		readonly List<IIntChangedListener> Listeners = new List<IIntChangedListener>();

		public void AddListener(IIntChangedListener listener) => Listeners.Add(listener);

		public void RemoveListener(IIntChangedListener listener) => Listeners.Remove(listener);

		public void Invoke(int value)
		{
			foreach (var listener in Listeners.ToArray()) listener.OnValueChanged(value);
		}
	}
}

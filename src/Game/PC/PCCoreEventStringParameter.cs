using System;
using VM;

namespace PC
{
	/// <summary>A game event asset with a text as its argument (the id of what the pointer is over...).</summary>
	public class PCCoreEventStringParameter : VMSerializableScriptableObject
	{
		public event Action<string> Event;

		public void Invoke(string value) => Event?.Invoke(value);
	}
}

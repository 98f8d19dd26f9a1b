namespace PC
{
	/// <summary>Listens to a PCIntChangedEvent: told the new value.</summary>
	public interface IIntChangedListener
	{
		void OnValueChanged(int value);
	}
}

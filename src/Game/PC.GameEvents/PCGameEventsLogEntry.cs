using System;

namespace PC.GameEvents
{
	/// <summary>One line of what a choice or a quest's end did: a header (may be empty), its text, and whether it is good or bad news.</summary>
	[Serializable]
	public class PCGameEventsLogEntry
	{
		public enum ELogType
		{
			Neutral,
			Positive,
			Negative
		}

		public ELogType LogType;
		public string Header = "";
		public string Text = "";

		/// <summary>The line as the log reads it.</summary>
		public override string ToString() => string.IsNullOrEmpty(Header) ? Text : Header + ": " + Text;
	}
}

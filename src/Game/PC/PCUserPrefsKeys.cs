using VM;

namespace PC
{
	/// <summary>The keys of the player's stored preferences.</summary>
	public static class PCUserPrefsKeys
	{
		/// <summary>Whether the clock shows twelve hours with AM/PM (else twenty-four).</summary>
		public static readonly VMUserPrefsKey<bool> AmPmTimeFormat = new VMUserPrefsKey<bool>("AmPmTimeFormat");
	}
}

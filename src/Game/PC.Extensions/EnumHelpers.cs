using System;

namespace PC.Extensions
{
	/// <summary>Reads an enum value from its name, as the game's tables give it.</summary>
	public static class EnumHelpers<T> where T : struct, Enum
	{
		public static T Convert(string name) => Enum.Parse<T>(name);
	}
}

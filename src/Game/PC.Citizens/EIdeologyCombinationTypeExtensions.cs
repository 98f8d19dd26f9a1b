namespace PC.Citizens
{
	/// <summary>The localisation keys of an ideology combination's name and description.</summary>
	public static class EIdeologyCombinationTypeExtensions
	{
		public static string GetIdeologiesCombinedNameKey(this EIdeologyCombinationType combination, bool radical) =>
			"IDEOLOGIES_" + combination + (radical ? "_RadicalName" : "_Name");

		public static string GetIdeologiesCombinedDescriptionKey(this EIdeologyCombinationType combination) => "IDEOLOGIES_" + combination + "_Description";
	}
}

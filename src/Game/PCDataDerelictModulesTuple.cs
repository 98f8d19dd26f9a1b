using System;
using System.Collections.Generic;

/// <summary>
/// The table record of a derelict module: its descriptions (and one at each stage), what it takes to
/// open it (skills with their levels, tech-tree perks, an access key), the chances of infection and of
/// a token, and what taking it down asks for (a key resource, skills (id, level) and perks).
/// </summary>
[Serializable]
public class PCDataDerelictModulesTuple
{
	public string ID;
	public string DescriptionKey;
	public string InitialStateDescriptionKey;
	public string SeenStateDescriptionKey;
	public string ScavengedStateDescriptionKey;
	public string WarningTooltip = "";
	public List<(string, int)> RequiredSkill = new List<(string, int)>();
	public List<string> RequiredTech = new List<string>();
	public string RequiredKey;
	/// <summary>The chance, in percent, that exploring the module makes someone ill.</summary>
	public float ExplorationInfectionChance;
	/// <summary>The chance, in percent, of finding the module's token.</summary>
	public int TokenChance;
	public string DeconstructKey;
	public List<(string, int)> DeconstructSkill = new List<(string, int)>();
	public List<string> DeconstructTech = new List<string>();
}

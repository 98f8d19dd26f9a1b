using System;
using System.Collections.Generic;

/// <summary>
/// The table record of a derelict module: its description at each stage, and what taking it down
/// asks for: a key resource, skills (id, level) and perks.
/// </summary>
[Serializable]
public class PCDataDerelictModulesTuple
{
	public string InitialStateDescriptionKey;
	public string SeenStateDescriptionKey;
	public string ScavengedStateDescriptionKey;
	public string DeconstructKey;
	public List<(string, int)> DeconstructSkill = new List<(string, int)>();
	public List<string> DeconstructTech = new List<string>();
}

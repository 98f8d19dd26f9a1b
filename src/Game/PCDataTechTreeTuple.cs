using System;
using System.Collections.Generic;

/// <summary>
/// The table record of a tech-tree perk: its id and texts, the tree category it sits in, what it costs in
/// research points and whether it is bought at all (else scavenging gives it), the perks and tribe skill
/// levels (skill id, level) it needs, and what it unlocks (unlock type, id).
/// </summary>
[Serializable]
public class PCDataTechTreeTuple
{
	public string ID;
	public string NameKey;
	public string TechnicalDescriptionKey;
	public string DescriptionFluffKey;
	public string TreeCategory;
	public int Cost;
	public bool Purchasable = true;
	public string[] ParentPerksIDs = new string[0];
	public List<(string, int)> SkillsNeeded = new List<(string, int)>();
	public List<Tuple<string, string>> UnlockedIds = new List<Tuple<string, string>>();
}

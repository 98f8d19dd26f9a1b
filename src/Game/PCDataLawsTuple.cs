using System;

/// <summary>
/// The table record of a law: its id, name and texts (the description's lines tagged &lt;p&gt;, &lt;n&gt; or
/// &lt;o&gt; for positive, negative or neutral), its category, the influence it costs, the buildings it
/// needs, how many tribes a per-tribe law takes, and the game ticks before a suspended law can be retrieved.
/// </summary>
[Serializable]
public class PCDataLawsTuple
{
	public string ID;
	public string Name;
	public string NameKey;
	public string DescriptionKey;
	public string DescriptionFluff;
	public string DescriptionFluffKey;
	public string DescriptionTechnicalKey;
	public string LawCategory;
	public int InfluenceCost;
	public string[] BuildingRequired = new string[0];
	public int MinTribesCount = 1;
	public int MaxTribesCount = 1;
	public bool IsSuspendable = true;
	public int RetrieveCooldown;
}

using System;

/// <summary>The table record of a citizen status: its texts, how grave a problem it is, its group and reach, its effects.</summary>
[Serializable]
public class PCDataCitizenStatusesTuple
{
	/// <summary>
	/// How grave a status is, mildest first. The HUD names each tier in its own words, so the names that
	/// mean one tier share its value: the issue indicator reads its levels as Warning, Danger and
	/// Critical, the toolbar's white (no problem) tier has a tolerated and a not-tolerated sub-tier.
	/// Only Mild and Severe statuses show on the issues toolbar.
	/// </summary>
	public enum EProblemTier
	{
		/// <summary>No problem: the white tier, a status the tribe tolerates.</summary>
		None = 0,
		NONE = None,
		WHITE_SUBTIER_TOLERATED = None,
		Warning = None,
		/// <summary>A mild problem, such as a white-tier status the tribe does not tolerate.</summary>
		Mild = 1,
		WHITE_SUBTIER_NOT_TOLERATED = Mild,
		Danger = Mild,
		/// <summary>A severe problem.</summary>
		Severe = 2,
		SEVERE = Severe,
		Critical = Severe,
		/// <summary>A status that no list shows.</summary>
		Hidden = 3
	}

	/// <summary>What a tribe-wide status comes from; its tooltip lines are worded after it.</summary>
	public enum EStatusGroup
	{
		Default,
		Death,
		Exile,
		Unrest,
		Law
	}

	public string NameKey;
	public string DescriptionKey;
	public EProblemTier ProblemTier;
	public EStatusGroup StatusGroup;
	public bool IsRelationshipStatus;
	public bool IsTribeWide;
	/// <summary>What the status does: the effect's name and its value (a multiplier).</summary>
	public Tuple<string, float>[] Effects = new Tuple<string, float>[0];
}

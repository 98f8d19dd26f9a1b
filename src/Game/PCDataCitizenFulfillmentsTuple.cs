using System;

/// <summary>The table record of a need fulfilment: its name and name key.</summary>
[Serializable]
public class PCDataCitizenFulfillmentsTuple
{
	public string Name;
	public string NameKey;
}

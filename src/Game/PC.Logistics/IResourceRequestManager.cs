namespace PC.Logistics
{
	/// <summary>Finds the storage that takes up a job.</summary>
	public interface IResourceRequestManager
	{
	}
}

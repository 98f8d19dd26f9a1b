using VM;

namespace PC.Hyperlinks
{
	/// <summary>A kind of in-text link (a building, a resource...) that opens its page when clicked: its table record.</summary>
	public class PCHyperlinkAsset : VMAsset<PCDataHyperlinksTuple>
	{
	}
}

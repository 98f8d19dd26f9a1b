using System.Collections.Generic;
using System.Linq;
using VM;

namespace PC.Hyperlinks
{
	/// <summary>The game's kinds of in-text links, found by id.</summary>
	public class PCHyperlinkManager : VMSerializableScriptableObject
	{
		public List<PCHyperlinkAsset> Hyperlinks = new List<PCHyperlinkAsset>();

		public PCHyperlinkAsset GetHyperlinkById(string id) => Hyperlinks.FirstOrDefault(hyperlink => hyperlink.Data.ID == id);
	}
}

using System.Collections.Generic;
using System.Linq;
using PC.ViewModels;
using UnityEngine;

namespace PC.UI
{
	/// <summary>
	/// The part of a screen that shows the tips panel: it holds the world's tips, gives the panel one, and
	/// at the end of each tip a random other one; it starts the tips before it enables the panel.
	/// </summary>
	public class PCTipsAndTricksController : MonoBehaviour
	{
		[SerializeField] PCTipsAndTricksViewModel TipsPanel;
		[SerializeField] List<PCTipsAndTricksModel> Tips = new List<PCTipsAndTricksModel>();

		void OnEnable()
		{
			ShowOtherTip();
			TipsPanel.RegisterNextRandomTipGeneration(ShowOtherTip);
			TipsPanel.StartShowingTips();
			TipsPanel.gameObject.SetActive(true);
		}

		void ShowOtherTip() => TipsPanel.Set(Tips.Where(tip => tip != TipsPanel.Model).ToList().GetRandomElement());
	}
}

/*
 * Draws a tribe ideology emblem from its view model: background and attribute colors, up to two
 * attribute sprites, and half alpha when the emblem is not on. Other public methods let callers
 * tint or swap the relation icon, change the background alpha, or hide parts of the emblem after
 * it is drawn.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VM;
using VM.MVVM;

namespace PC
{
	public class PCUICitizenTribeIdeologyEmblemView : MVVMBindGeneric<PCCitizenTribeIdeologyEmblemViewModel>
	{
		[SerializeField]
		private Image Background;

		[SerializeField]
		private Image MainAttribute;

		[SerializeField]
		private Image SecondaryAttribute;

		[SerializeField]
		private Image RelationIcon;

		[SerializeField]
		private GameObject RelationIconContainer;

		[SerializeField]
		public VMFixedTooltip Tooltip;

		protected override void OnViewModelChanged()
		{
			SetTribeEmblem(base.ViewModel);
		}

		/// <summary>
		/// justBackground hides both attribute images but still applies colors and alpha.
		/// </summary>
		public void SetTribeEmblem(PCCitizenTribeIdeologyEmblemViewModel emblemViewModel, bool justBackground = false)
		{
			Background.color = emblemViewModel.Emblem.GetBackgroundColor;
			// The main attribute is always white; only the secondary one takes the emblem's
			// attribute color.
			MainAttribute.color = Color.white;
			SecondaryAttribute.color = emblemViewModel.Emblem.GetAttributeColor;
			// Alpha is set after the colors so the color assignments above do not overwrite it.
			if (emblemViewModel.IsOn)
			{
				Background.SetAlpha(1f);
				MainAttribute.SetAlpha(1f);
				SecondaryAttribute.SetAlpha(1f);
			}
			else
			{
				Background.SetAlpha(0.5f);
				MainAttribute.SetAlpha(0.5f);
				SecondaryAttribute.SetAlpha(0.5f);
			}
			List<Sprite> getAttributes = emblemViewModel.Emblem.GetAttributes;
			// Sprite 0 goes to the main image and sprite 1 to the secondary image; any further
			// sprites are ignored. With one sprite, the main image shows and the secondary is
			// hidden.
			if (getAttributes.Count > 0 && !justBackground)
			{
				MainAttribute.sprite = emblemViewModel.Emblem.GetAttributes[0];
				MainAttribute.gameObject.SetActive(value: true);
			}
			else
			{
				MainAttribute.gameObject.SetActive(value: false);
			}
			if (getAttributes.Count > 1 && !justBackground)
			{
				SecondaryAttribute.sprite = emblemViewModel.Emblem.GetAttributes[1];
				SecondaryAttribute.gameObject.SetActive(value: true);
			}
			else
			{
				SecondaryAttribute.gameObject.SetActive(value: false);
			}
		}

		public void SetRelationColor(Color color)
		{
			RelationIcon.color = color;
		}

		public void SetRelationIcon(Sprite sprite)
		{
			RelationIcon.sprite = sprite;
			// The container is set active only when a sprite is given.
			RelationIconContainer.TrySetActive(sprite != null);
		}

		public void SetBackgroundAlpha(float alpha)
		{
			Background.SetAlpha(alpha);
		}

		public Color GetBackgroundColor()
		{
			return Background.color;
		}

		public void DeactivateAttributes()
		{
			MainAttribute.gameObject.SetActive(value: false);
			SecondaryAttribute.gameObject.SetActive(value: false);
		}

		/// <summary>
		/// Leaves the background as it is; only the attribute images are hidden.
		/// </summary>
		public void DeactivateEmblem()
		{
			DeactivateAttributes();
		}

		/// <summary>
		/// The default false turns the background off; pass true to turn it back on.
		/// </summary>
		public void DisableBackground(bool value = false)
		{
			Background.enabled = value;
		}
	}
}

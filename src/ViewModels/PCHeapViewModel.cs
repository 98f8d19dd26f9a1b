/*
 * Shows one resource heap: its amount, capacity, icon, name, a warning when the resource manager
 * refuses to gather more of it, and how many products the linked production chain could make from
 * it. Set first captures the production source from the serialized chain view. It then binds the
 * heap's resource change listener and its non-serialized value event, so either one refreshes the
 * view. OnDisable releases both and clears Model.
 */
using System.Collections.Generic;
using PC;
using PC.Extensions;
using UnityEngine;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
	public class PCHeapViewModel : MVVMGenericDefaultViewModel<PCResourceHeap>, IIntChangedListener
	{
		[Inject] private PCResourceManager ResourceManager;

		[SerializeField]
		private PCProductionChainViewModel ProductionChainViewModel;

		private PCBuildingFunctionResourceProduction _ResourceProduction;

		public override void Set(PCResourceHeap model)
		{
			// A null heap is ignored, so the view keeps showing and listening to the previous
			// heap.
			if (model == null)
			{
				return;
			}

			// If the chain view has no production at this point, the previously captured one is
			// kept.
			if (ProductionChainViewModel != null && ProductionChainViewModel.ResourceProduction != null)
			{
				_ResourceProduction = ProductionChainViewModel.ResourceProduction;
			}

			BindToHeap(model);
			base.Set(model);
		}

		private void BindToHeap(PCResourceHeap model)
		{
			if (Model != null)
			{
				// Any previous binding, including one to the same heap, is removed before the
				// listener and the handler are added.
				UnbindFromHeap();
			}

			Model = model;
			Model.Resource.ResourceChangedEvent.AddListener(this);
			Model.EventNonSerializedValueChanged += InvokeEventModelViewChanged;
		}

		private void UnbindFromHeap()
		{
			if (Model == null) return;

			Model.Resource.ResourceChangedEvent.RemoveListener(this);
			Model.EventNonSerializedValueChanged -= InvokeEventModelViewChanged;
			// Leaves Model null, so a later unbind or disable does nothing.
			Model = null;
		}

		/// <summary>
		/// Listener callback from the resource's change event; the value is ignored and the view
		/// re-reads everything.
		/// </summary>
		public void OnValueChanged(int value)
		{
			InvokeEventModelViewChanged();
		}

		[MVVMBiding]
		public Color ResourceBackgroundColor
		{
			get
			{
				if (Model == null)
				{
					return Color.clear;
				}

				if (CanGatherThisResource)
				{
					return Color.clear;
				}

				// An opaque red tint marks a resource the manager will not gather more of.
				return new Color(236f / 255f, 25f / 255f, 11f / 255f);
			}
		}

		private bool CanGatherThisResource
		{
			get { return ResourceManager.CanGatherMoreResource(Model.Resource, out var _); }
		}

		public int HeapAmount => Model == null ? 0 : Model.HeapAmount;
		[MVVMBiding] public string HeapAmountString => HeapAmount.ToShortenedString();
		public int HeapCap => Model == null ? 0 : Model.GetCapacity();
		[MVVMBiding] public string HeapCapString => "/" + HeapCap.ToString();
		[MVVMBiding] public Sprite Icon => Model == null ? null : Model.Resource.Icon;
		/// <summary>
		/// With a positive capacity this shows the shortened amount and cap as "amount/cap"; with a
		/// capacity of zero or less it shows only the amount.
		/// </summary>
		[MVVMBiding]
		public string HeapValueString => HeapCap > 0 ? HeapAmount.ToShortenedString() + "/" + HeapCap.ToShortenedString() : HeapAmount.ToShortenedString();
		[MVVMBiding] public string ResourceName => Model == null ? "" : Model.Resource.GetName;
		[MVVMBiding]
		public string ResourceTooltipText => Model == null ? "" : Model.Resource.Asset.Data.TooltipKey.GetTranslationFromId();

		[MVVMBiding]
		public string CannotGatherThisResourceWarning
		{
			get
			{
				if (Model == null || CanGatherThisResource)
				{
					return "";
				}

				// The localized warning receives the resource name through a ResourceName token.
				Dictionary<string, string> customTokens = new Dictionary<string, string>();
				customTokens["ResourceName"] = ResourceName;
				return LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_HeapWarningStockLimit.GetTranslationFromId(customTokens);
			}
		}

		[MVVMBiding]
		public bool IsProductionResource
		{
			get { return Model != null && Model.GetIsProductionResource(); }
		}

		[MVVMBiding]
		public KeyValuePair<PCResource, int> Resource
		{
			// Pairs the resource with the heap's current amount; the default pair has a null Key.
			get { return Model == null ? default(KeyValuePair<PCResource, int>) : new KeyValuePair<PCResource, int>(Model.Resource, Model.HeapAmount); }
		}

		[MVVMBiding]
		public float PotentialProducts
		{
			get
			{
				if (_ResourceProduction != null && _ResourceProduction.GetResourceProductionModule() != null)
				{
					if (Resource.Key != null)
					{
						return _ResourceProduction.GetResourceProductionModule()
							.GetPotentialProductsAmount(Resource.Key.GetId());
					}
				}

				// -1 means there is no production module or no resource to ask about.
				return -1;
			}
		}

		[MVVMBiding]
		public string PotentialProductsString => "+" + PotentialProducts.ToShortenedString();

		private void OnDisable()
		{
			UnbindFromHeap();
		}
	}
}

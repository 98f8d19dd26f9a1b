using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using VM.MVVM;
using I2.Loc;
using PC.Tokens;

using LocalizationExtensionMethods = PC.Extensions.LocalizationExtensionMethods;

namespace PC.ViewModels
{
	/// <summary>
	/// Shows one collected token and whether its effect executed (the bool value), with how many of
	/// that token came back from the expedition.
	/// </summary>
	public class PCTokenWithExecutionViewModel : MVVMGenericDefaultViewModel<KeyValuePair<PCToken, bool>>
	{
		public List<PCToken> ThisTokenCollection = new List<PCToken>();
		
		[SerializeField] public PCExpeditionReturnViewModel ExpeditionReturnViewModel;

		public void CalculateTokensAmount()
		{
			ThisTokenCollection.Clear();
			var collectedTokensFromEncounters = ExpeditionReturnViewModel.AllCollectedTokens;
			
			// ExpeditionReturnViewModel is read before the null check, so it must already be
			// assigned when this runs.
			if(collectedTokensFromEncounters.IsNullOrEmpty() || !ExpeditionReturnViewModel)
				return;
				
			foreach (var token in collectedTokensFromEncounters)
			{
				// Tokens match by asset ID, so separate instances of the same token all count.
				if (Model.Key != null && token.Asset.Data.ID == Model.Key.Asset.Data.ID)
				{
					ThisTokenCollection.Add(token);
				}
			}
		}
		
		[MVVMBiding]
		public string AmountString
		{
			get
			{
				var TempAmount = 0;
				var finalAmountString = "";
				
				//get the collected tokens count
				var collectedTokensFromEncounters = ExpeditionReturnViewModel.AllCollectedTokens;
				
				// CalculateTokensAmount collects the matches afresh, so every read of AmountString
				// gives the same count.
				if (Model.Key != null && ExpeditionReturnViewModel)
				{
					//Get all amounts of the specific tokens
					CalculateTokensAmount();
					TempAmount += ThisTokenCollection.Count;
					
					//here we are checking for dupes or incomplete executing scenarios, we compare a collection 
					//of collected tokens to the total collected so if there are missmatches we add +1
					if (collectedTokensFromEncounters.Count > 1 && Model.Key.Asset.Data.ID == "TokenFeverSpecial")
					{
						TempAmount += 1;
					}
					
					// Stays empty when there is no token or no return view model, so nothing
					// shows.
					finalAmountString =  "x" + TempAmount.ToString();
				}

				return finalAmountString;
			}
		}
		
		[MVVMBiding]
		public string TokenNameKey => Model.Key.Asset.Data.NameKey;

		[MVVMBiding]
		public string LocalizedTokenName => LocalizationExtensionMethods.GetTranslationFromId(TokenNameKey);
	
		[MVVMBiding]
		public Sprite TokenIcon => Model.Key.Asset.Icon;
	
		[MVVMBiding]
		public string TokenExecutionTextKey
		{
			get
			{
				// A false value selects the not-executed effect text.
				return !Model.Value 
					? Model.Key.Asset.Data.EffectNotExecutedTextKey 
					: Model.Key.Asset.Data.EffectExecutedTextKey;
			}
		}

		[MVVMBiding]
		public string TooltipDescription
		{
			get 
			{
				var tags = new Dictionary<string, string>{{"TokenName", LocalizationExtensionMethods.GetTranslationFromId(TokenNameKey)}};
				return LocalizationExtensionMethods.GetTranslationFromId(Model.Key.Asset.Data.AcquireNotificationKey,tags);
			}
		}
		
		
	}
}

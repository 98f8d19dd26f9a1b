/*
 * Gives the city a token: looks up the token by the first value's id in the tokens manager's
 * state, adds it to the collected tokens, and logs its translated name with value 1.
 */
using PC.Conditions;
using PC.Extensions;
using PC.GameEvents;
using PC.Tokens;
using Zenject;

namespace PC.Effects
{
	/// <summary>Gives the city a token (values: its id).</summary>
	public class PCEffectCityModuleAddToken : PCEffect
	{
		[Inject] PCTokensManager TokensManager;

		public override PCGameEventsLogEntry Execute(PCEffectDescription description, IConditionContext context)
		{
			var token = TokensManager.GetState().TokenByID[description.Values[0]];
			TokensManager.GetState().CollectedTokens.Add(token);
			return Log(PCGameEventsLogEntry.ELogType.Positive, token.Asset.Data.NameKey.GetTranslationFromId(), "1", context);
		}
	}
}

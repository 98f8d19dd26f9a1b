using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace PC.Laws
{
	/// <summary>
	/// The city's laws: their assets and categories, and the cooldown between establishing two laws,
	/// which runs down one game tick at a time with the laws' own timers.
	/// </summary>
	public class PCLawManager : PCManagerWithState<PCLawManagerState>
	{
		/// <summary>A law tree category: its name key, colour and background.</summary>
		[Serializable]
		public class CategoryData
		{
			public string LocalizationKey;
			public Color Color = Color.white;
			public Sprite BackgroundImage;
		}

		/// <summary>The categories by their id in upper case.</summary>
		public Dictionary<string, CategoryData> Categories = new Dictionary<string, CategoryData>();
		public PCLawAssetSet LawAssetSet = new PCLawAssetSet();

		[Inject]
		void Initialize(PCTimeManager timeManager) => timeManager.AddStateTimeMilestoneProgressUpdatedListener(Tick);

		public PCLawAssetSet GetLawAssetSet() => LawAssetSet;

		public bool CanEstablishNewLaw() => State.Cooldown <= 0;

		/// <summary>A law was established: the cooldown starts (when enabled) and the state tells it.</summary>
		internal void OnLawEstablished(PCLaw law)
		{
			if (State.IsEstablishLawCooldownEnabled) State.Cooldown = State.EstablishLawCooldown;
			State.InvokeLawEstablished(law);
		}

		void Tick(int currentTick)
		{
			if (State.Cooldown > 0) State.Cooldown--;
			foreach (var law in State.LawsById.Values) law.Tick();
		}
	}
}

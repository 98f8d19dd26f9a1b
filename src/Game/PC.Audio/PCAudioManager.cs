using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PC.Audio
{
	/// <summary>
	/// The volumes (0..1) and mute switches of the mixer groups. A group starts at the volume kept in the
	/// user preferences, else at its default; a volume of 0 mutes the group and any other unmutes it.
	/// The engine's mixer itself is not modelled: what it would play is the volume unless muted.
	/// </summary>
	public class PCAudioManager : ScriptableObject
	{
		[SerializeField] List<PCAudioMixerGroupData> MixerGroups = new List<PCAudioMixerGroupData>();

		readonly Dictionary<EAudioCategory, float> Volumes = new Dictionary<EAudioCategory, float>();
		readonly HashSet<EAudioCategory> Muted = new HashSet<EAudioCategory>();

		static string PreferenceKey(EAudioCategory category) => "AudioVolume_" + category;

		void OnEnable()
		{
			foreach (var group in MixerGroups)
			{
				SetVolumeForCategoryInNormalisedValue(PlayerPrefs.GetFloat(PreferenceKey(group.Category), group.DefaultVolume), group.Category);
			}
		}

		/// <summary>False, with 0, for a category that no mixer group has.</summary>
		public bool GetVolumeForCategoryInNormalisedValue(EAudioCategory category, out float volume) => Volumes.TryGetValue(category, out volume);

		public void SetVolumeForCategoryInNormalisedValue(float volume, EAudioCategory category)
		{
			if (MixerGroups.All(group => group.Category != category))
			{
				return;
			}
			Volumes[category] = Mathf.Clamp01(volume);
			if (volume <= 0f) Muted.Add(category); else Muted.Remove(category);
		}

		public bool GetMuteState(EAudioCategory category) => Muted.Contains(category);

		public void ToggleMute(EAudioCategory category)
		{
			if (!Muted.Remove(category)) Muted.Add(category);
		}

		public void SaveGroupVolumeToUserPrefs(EAudioCategory category)
		{
			if (Volumes.TryGetValue(category, out var volume))
			{
				PlayerPrefs.SetFloat(PreferenceKey(category), volume);
				PlayerPrefs.Save();
			}
		}

		public void RestoreDefaultVolumes()
		{
			foreach (var group in MixerGroups)
			{
				SetVolumeForCategoryInNormalisedValue(group.DefaultVolume, group.Category);
			}
		}
	}
}

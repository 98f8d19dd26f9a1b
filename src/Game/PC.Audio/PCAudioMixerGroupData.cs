using System;

namespace PC.Audio
{
	/// <summary>
	/// One group of the audio mixer: its category and the volume (0..1) it has by default.
	/// </summary>
	[Serializable]
	public class PCAudioMixerGroupData
	{
		public EAudioCategory Category;
		public float DefaultVolume = 1f;
	}
}

/*
 * Holds the pair of tribes a relation panel compares and raises ModelPropertiesChanged after
 * either is assigned, even to the same value.
 */
using System;
using PC.Citizens;

namespace PC.ViewModels
{
	public class PCTribeToTribeModel
	{
		private PCCitizenTribe _Tribe1;
		private PCCitizenTribe _Tribe2;
		public event Action ModelPropertiesChanged;
		
		public PCCitizenTribe Tribe1
		{
			get => _Tribe1;
			set { _Tribe1 = value; ModelPropertiesChanged?.Invoke(); }
		}
		public PCCitizenTribe Tribe2
		{
			get => _Tribe2;
			set { _Tribe2 = value; ModelPropertiesChanged?.Invoke(); }
		}
	}
}

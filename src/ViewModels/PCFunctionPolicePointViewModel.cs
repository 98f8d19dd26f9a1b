/*
 * Exposes a police point handler and its cluster's crime manager to view bindings, with callbacks
 * that only refresh bound views.
 */
using PC;
using VM.MVVM;
using UnityEngine;

namespace PC.ViewModels
{
	public class PCFunctionPolicePointViewModel : MVVMGenericDefaultViewModel<PCBuildingFunctionModulePolicePointHandler>
	{
		/// <summary>
		/// The new value is ignored; bound views re-read everything through the bindings.
		/// </summary>
		void OnCrimeValueChanged(int currentValue)
		{
			InvokeEventModelViewChanged();
		}

		void OnPoliceEfficiencyChanged(int currentValue)
		{
			InvokeEventModelViewChanged();
		}

		[MVVMBiding]
		public PCBuildingFunctionModulePolicePointHandler PolicePoint => Model;

		[MVVMBiding] public PCClusterCrimeManager ClusterCrimeManager => !Model.Cluster ? null : Model.Cluster.ClusterCitizenManager.ClusterCrimeManager;

		[MVVMBiding] public float CrimeValue => ClusterCrimeManager.CurrentCrimeValue;
		/// <summary>
		/// Shown as an absolute value, so an efficiency of -4 displays as "4".
		/// </summary>
		[MVVMBiding] public string PolicePointEfficiencyString => Mathf.Abs(Model.CurrentPoliceEfficiency).ToString();
	}
}

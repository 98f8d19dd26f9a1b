/*
 * Shows the build's version string, built once from a prefix, the build version and the revision
 * number. Bindings refresh whenever Set is called, from OnEnable or from outside code.
 */
using System.Text;
using UnityEngine;
using VM.BuildData;
using VM.MVVM;

public class PCGameInfoViewModel : MVVMViewModel
{
	[SerializeField] private bool SetOnAwake;
	[SerializeField] private string VersionNumberPrefix = "V. ";
	[SerializeField] private VMBuildData BuildData;

	[MVVMBiding] public string VersionNumber { get; set; }

	bool Initialized;

	void OnEnable()
	{
		if(SetOnAwake)
		{
			Set();
		}
	}

	private void Initialize()
	{
		if(Initialized)
		{
			return;
		}

		// Example: prefix "V. ", version 1.2 and revision 345 give "V. 1.2.345".
		VersionNumber = new StringBuilder()
			.Append(VersionNumberPrefix)
			.Append(BuildData.Version)
			.Append(".")
			.Append(BuildData.RevisionNumber)
			.ToString();
		
		Initialized = true;
		
		Debug.Log( "Version number: " + VersionNumber );
	}

	public void Set()
	{
		Initialize();
		InvokeEventModelViewChanged();
	}

	protected override bool IsModelNotNull() => true;
}

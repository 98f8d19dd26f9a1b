/*
 * Drives the game intro subtitles: each signal object shows the subtitle whose key is built from
 * that object's name, and disabling the component raises an outside event.
 */
using UnityEngine;
using UnityEngine.Events;
using VM.MVVM;

public class PCGameIntroViewModel : MVVMViewModel
{
	public UnityEvent OnDisabled;
	[MVVMBiding] public bool ShowSubtitles { get; private set; }
	[MVVMBiding] public string SubtitleKey { get; private set; } = "";

	protected override bool IsModelNotNull() => true;

	public void ShowNextSubtitles(ScriptableObject signalObject)
	{
		ShowSubtitles = true;
		// A signal object named Intro01 gives the key "GameIntroSubtitles/Intro01".
		SubtitleKey = "GameIntroSubtitles/" + signalObject.name;
		InvokeEventModelViewChanged();
	}
	
	public void HideSubtitles()
	{
		ShowSubtitles = false;
		InvokeEventModelViewChanged();
	}

	private void OnDisable()
	{
		OnDisabled?.Invoke();
	}
}

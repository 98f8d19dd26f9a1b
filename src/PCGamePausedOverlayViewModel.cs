/*
 * Shows or hides the paused overlay by relaying the time manager's pause and unpause events to
 * UnityEvents assigned in the inspector. The overlay's label button resumes play.
 */
using PC;
using PC.PCInput;
using UnityEngine;
using UnityEngine.Events;
using VM.MVVM;
using Zenject;

public class PCGamePausedOverlayViewModel : MVVMGenericDefaultViewModel<PCTimeManager>
{
	[Inject] PCTimeManager TimeManager;
	[Inject] IUIController UIController;

	[SerializeField] UnityEvent EventGamePaused;
	[SerializeField] UnityEvent EventGameUnpaused;

	void Awake()
	{
		Set(TimeManager);
	}

	public override void Set(PCTimeManager timeManager)
	{
		base.Set(timeManager);

		// Each handler is removed before it is added, so handlers do not stack when Set runs more
		// than once.
		Model.EventGamePaused -= OnGamePaused;
		Model.EventGamePaused += OnGamePaused;
		Model.EventGameUnpaused -= OnGameUnpaused;
		Model.EventGameUnpaused += OnGameUnpaused;
		InvokeEventModelViewChanged();
	}

	public void OnLabelButtonPressed()
	{
		TimeManager.Play( true );
	}

	void OnGamePaused()
	{
		// Pause events are not relayed while any window, the save/load menu or the quest window is
		// open.
		if( UIController.AnyWindowActive() || UIController.SaveOrLoadMenuActive() || UIController.QuestWindowActive() )
		{
			return;
		}
		EventGamePaused?.Invoke();
	}
	void OnGameUnpaused() => EventGameUnpaused?.Invoke();

	void OnDestroy()
	{
		Model.EventGamePaused -= OnGamePaused;
		Model.EventGameUnpaused -= OnGameUnpaused;
	}
}

/*
 * Tells the UI whether a gamepad or a keyboard is active. It reads the input manager, refreshes
 * whenever the active controller switches to a joystick, and refreshes once more at the end of the
 * frame in which it is enabled.
 */
using PC.PCInput;
using System.Collections;
using VM.MVVM;
using Zenject;

public class PCInputManagerViewModel : MVVMGenericDefaultViewModel<IInputManager>
{
	[Inject] public IInputManager InputManager;

	private void OnEnable()
	{
		Set(InputManager);
		StartCoroutine(LateEnable());
	}

	private IEnumerator LateEnable()
	{
		yield return new UnityEngine.WaitForEndOfFrame();
		InvokeEventModelViewChanged();
	}

	public override void Set(IInputManager model)
	{
		// The injected field is checked rather than the argument; without an injected manager,
		// nothing is bound.
		if(InputManager != null)
		{
			base.Set(model);

			Model.EventActiveControllerChangedToJoystick -= Refresh;
			Model.EventActiveControllerChangedToJoystick += Refresh;
			InvokeEventModelViewChanged();
		}
	}

	protected override bool IsModelNotNull() => InputManager != null;

	private void Refresh(bool active)
	{
		InvokeEventModelViewChanged();
	}

	[MVVMBiding] public bool IsGamepad => Model == null ? false : Model.IsJoystick;
	[MVVMBiding] public bool IsNotGamepad => Model == null ? true : !Model.IsJoystick;
}

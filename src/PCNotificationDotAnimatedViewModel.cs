/*
 * Animates a notification dot by raising EventBeginCyclicAnimation on enable and then every
 * AnimationCycleInterval seconds through the coroutine manager. It exposes the dot color to
 * bindings once Set runs.
 */
using Rewired;
using PC;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using VM.MVVM;
using Zenject;

public class PCNotificationDotAnimatedViewModel : MVVMViewModel
{
	[Inject] public PCCoroutineManager CoroutineManager;
	
	Coroutine NotificationDisplayCoroutine;

	[SerializeField] float AnimationCycleInterval = 10f;
	/// <summary>
	/// Components are on the 0 to 1 scale: 255/255 = 1, 190/255 ≈ 0.745, and blue is 0.
	/// </summary>
	[SerializeField] Color _NotificationDotColor = new Color(255f/255f, 190f/255f, 0f);

	[SerializeField] UnityEvent EventBeginCyclicAnimation;

	[MVVMBiding] public Color NotificationDotColor { get; set; }
	[SerializeField] bool SetOnAwake;

    #region MonoBehaviour

	#region UnityEvents

	void OnEnable()
	{
		if(SetOnAwake)
		{
			Set();
		}

		ScheduleDelayedLoop();
	}

	void OnDisable()
	{
		if(NotificationDisplayCoroutine == null)
		{
			return;
		}

		CoroutineManager.CancelCoroutine(NotificationDisplayCoroutine);
	}

	#endregion UnityEvents

    #endregion MonoBehaviour
    void ScheduleDelayedLoop()
    {
	    EventBeginCyclicAnimation?.Invoke();
	    // Each call schedules the next one, so the loop continues until OnDisable cancels the most
	    // recently stored coroutine.
	    NotificationDisplayCoroutine = CoroutineManager.DelayedCall(AnimationCycleInterval, ScheduleDelayedLoop, true);
    }

	bool Initialized;

    void Initialize()
    {
	    if(Initialized)
	    {
		    return;
	    }

	    NotificationDotColor = _NotificationDotColor;
		
	    Initialized = true;
    }
	
	public void Set()
	{
		Initialize();
		InvokeEventModelViewChanged();
	}

	protected override bool IsModelNotNull() => true;
}

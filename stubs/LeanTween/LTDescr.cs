// Stand-in for LeanTween's LTDescr: one delayed call, its time left and whether it counts unscaled time.
using System;

public class LTDescr
{
	internal float Left;
	internal Action Callback;
	internal bool IgnoreTimeScale;

	public LTDescr setIgnoreTimeScale(bool ignore)
	{
		IgnoreTimeScale = ignore;
		return this;
	}
}

/*
 * Exercises widget view models through a scripted player: each test calls Start with a screen
 * file, sends text commands through Run and checks the text it returns. One Run call can take
 * several commands, such as open, set, call, show, tick and close. Objects and settings persist
 * between Run calls in a test, so later assertions rely on what earlier calls left behind.
 */
using Xunit;

namespace Tests
{
	public class WidgetTests : PlayerTest
	{
		[Fact]
		public void BracketsAndStringElementShowTheirModelAsIs()
		{
			Start("first-screens.json");
			// The bracket values come back one per indexed line, in the order given.
			Assert.Contains("Brackets =\n  [0] 0.25\n  [1] 0.5\n", Run("open PCBracketsViewModel [0.25, 0.5]"));
			Assert.Contains("(no model)", Run("open PCBracketsViewModel"));
			Assert.Contains("StringContent = \"Wood\"\n", Run("open PCStringElementViewModel \"Wood\""));
		}

		[Fact]
		public void SiblingSeparatorIsHiddenOnlyOnTheLastChild()
		{
			Start("first-screens.json");
			Assert.Contains("ShowSeparator = false\n", Run("open PCSiblingIndexViewModel"));
			// As the only child under @list, this element is last, so the separator stays hidden.
			Assert.Contains("ShowSeparator = false\n", Run("set transform.parent @list.transform", "call Set"));
			// Parenting @row under @list afterwards means this element is no longer the last
			// child.
			Assert.Contains("ShowSeparator = true\n", Run("set @row.transform.parent @list.transform", "call Set"));
			Assert.Contains("ShowSeparator = false\n", Run("set transform.parent @list.transform", "call Set"));
		}

		[Fact]
		public void ScrollbarHidesTheArrowOfTheEndItReached()
		{
			Start("first-screens.json");
			Assert.Contains("ShowMinArrow = false\nShowMaxArrow = true\n", Run("open PCScrollbarStateViewModel"));
			Assert.Contains("ShowMinArrow = true\nShowMaxArrow = false\n", Run("set Scrollbar.value 1", "show"));
			Assert.Contains("ShowMinArrow = true\nShowMaxArrow = true\n", Run("set Scrollbar.value 0.5", "show"));
			// RightToLeft swaps the ends, so value 1 now reaches the min end.
			Assert.Contains("ShowMinArrow = false\nShowMaxArrow = true\n", Run("set Scrollbar.direction Scrollbar.Direction.RightToLeft", "set Scrollbar.value 1", "show"));
			Assert.Contains("ShowMinArrow = true\nShowMaxArrow = false\n", Run("set Scrollbar.value 0", "show"));
			// Closing disables the view model, which reports this event.
			Assert.Contains("event: EventOnDisable\n", Run("close"));
		}

		[Fact]
		public void CollectionSetterMarksOnlyTheLastElement()
		{
			Start("first-screens.json");
			Run("open PCCollectionElementViewModel", "set transform.parent @list.transform");
			Run("open PCCollectionElementViewModel", "set transform.parent @list.transform");
			Run("open PCViewModelCollectionElementsSetter", "set CollectionElementsParent @list", "call SetCollectionElementsProperties", "close");
			Assert.Contains("ShowSeparator = false\n", Run("show"));
			Run("close");
			Assert.Contains("ShowSeparator = true\n", Run("show"));
		}

		[Fact]
		public void NotificationDotPulsesOnEnableAndEveryIntervalUntilDisabled()
		{
			Start("first-screens.json");
			Assert.StartsWith("event: EventBeginCyclicAnimation\n", Run("open PCNotificationDotAnimatedViewModel"));
			// With 99 ticks nothing happens and the 100th repeats the pulse, so the interval is
			// 100 ticks counted from open.
			Assert.Equal("", Run("tick 99"));
			Assert.Equal("event: EventBeginCyclicAnimation\n", Run("tick"));
			Assert.Contains("NotificationDotColor = RGBA(1.000, 0.745, 0.000, 1.000)\n", Run("call Set"));
			Run("close");
			// Two full intervals pass after close without any event.
			Assert.Equal("", Run("tick 200"));
		}

		[Fact]
		public void UnknownTypeOrMemberPrintsOneErrorLineAndThePlayerGoesOn()
		{
			Start("first-screens.json");
			Assert.Equal("error: unknown type 'PCNoSuchViewModel'\n", Run("open PCNoSuchViewModel"));
			Run("open PCSettingsViewModel");
			Assert.Equal("error: PCSettingsViewModel has no member 'Missing'\n", Run("set Missing 1"));
			Assert.Equal("error: PCSettingsViewModel has no public method 'Missing'\n", Run("call Missing"));
			// The open view model still answers after both errors.
			Assert.Contains("ShowPcSpecificElements = true", Run("show"));
		}
	}
}

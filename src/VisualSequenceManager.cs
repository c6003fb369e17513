/*
 * Plays a VisualSequence one section at a time, taking each section through entering, staying and
 * exiting phases timed from the section's start time. Update must be called every frame: it reads
 * skip, back and end input, then advances any phase whose time has run out. EnterSection and
 * ExitCurrentSection pass the timing and a skip flag to the sequence, which does the actual
 * animation. When AutoManageEnabledSections is set, the manager also enables only the current
 * section. Moving forward past the last section ends the sequence.
 */
using System.Collections.Generic;
using UnityEngine;

public class VisualSequenceManager
{
	#region Inner State Classes
	
	/// <summary>
	/// None means not running: before Start and after End, Update returns at once.
	/// </summary>
	private enum SectionState
	{
		None, Entering, Staying, Exiting
	}

	/// <summary>
	/// Timings are read from the sequence once on entry, and every phase deadline is measured from
	/// StartTime.
	/// </summary>
	private class CurrentSectionInfo
	{
		public int Index;
		public SectionState State;
		public float StartTime;
		public float Duration;
		public float EnterDuration;
		public float ExitDuration;
	}

	public enum InputType
	{
		Forward, Backward, End
	}

	#endregion
	#region Abstract Base Class
	
	/// <summary>
	/// Subclasses report section counts and durations and perform the visuals. The public flags
	/// decide which inputs the manager accepts and how it skips.
	/// </summary>
	public abstract class VisualSequence
	{
		public bool AutoStart = true;
		public bool CanGoForward = true;
		public bool CanGoBackward;
		public bool CanForcefullyEnd;
		public bool AutoManageEnabledSections = true;
		public bool SkipSectionEntranceOnSkipForward;
		public bool SkipSectionEntranceOnSkipBackward;
		/// <summary>
		/// A null override list means the default keys are used.
		/// </summary>
		public List<KeyCode> OverrideSkipForwardKeys;
		public List<KeyCode> OverrideSkipBackwardKeys;
		public List<KeyCode> OverrideForcedEndKeys;
		/// <summary>
		/// A touch that begins this frame counts as this input type; left unset, it is Forward.
		/// </summary>
		public InputType TouchSkipType;

		public abstract int GetSectionCount();
		public abstract float GetSectionDuration(int sectionIndex);
		public abstract float GetSectionEnterDuration(int sectionIndex);
		public abstract float GetSectionExitDuration(int sectionIndex);

		public abstract void SetEnabledSection(int sectionIndex, bool enable);

		public abstract void EnterSection(int sectionIndex, float duration, bool isForward, bool doSkip);
		public abstract void ExitSection(int sectionIndex, float duration, bool isForward, bool doSkip);
		public abstract void ResetAnimatingSection(int sectionIndex);
		
		public abstract void End(bool wasForced);

		/// <summary>
		/// Each call builds a new list, so SetupKeys can add RightArrow without changing the
		/// defaults for other sequences.
		/// </summary>
		public static List<KeyCode> GetDefaultForwardKeys()
		{
			return new List<KeyCode> { KeyCode.Space, KeyCode.Return, KeyCode.KeypadEnter, KeyCode.Mouse0 };
		}

		public static List<KeyCode> GetDefaultBackwardKeys()
		{
			return new List<KeyCode> { KeyCode.LeftArrow };
		}

		public static List<KeyCode> GetDefaultForcedEndKeys()
		{
			return new List<KeyCode> { KeyCode.Escape };
		}
	}
	
	#endregion

	private VisualSequence sequence;
	private CurrentSectionInfo sectionInfo;

	/// <summary>
	/// Each list stays null when its capability is off; Update checks the capability flag before
	/// any list is read. Override lists are used by reference, not copied.
	/// </summary>
	private List<KeyCode> skipForwardKeys;
	private List<KeyCode> skipBackwardKeys;
	private List<KeyCode> forcedEndKeys;

	/// <summary>
	/// With AutoStart off, Update does nothing until Start is called, because a fresh
	/// CurrentSectionInfo starts in None.
	/// </summary>
	public VisualSequenceManager(VisualSequence sequence)
	{
		SetupKeys(sequence);
		
		this.sequence = sequence;
		sectionInfo = new CurrentSectionInfo();

		if (sequence.AutoStart)
		{
			Start();
		}
	}

	private void SetupKeys(VisualSequence sequence)
	{
		if (sequence.CanGoForward)
		{
			if (sequence.OverrideSkipForwardKeys == null)
			{
				skipForwardKeys = VisualSequence.GetDefaultForwardKeys();
				// RightArrow joins the default forward keys only when going back is allowed,
				// pairing it with LeftArrow.
				if (sequence.CanGoBackward)
					skipForwardKeys.Add(KeyCode.RightArrow);
			}
			else
			{
				skipForwardKeys = sequence.OverrideSkipForwardKeys;
			}
		}

		if (sequence.CanGoBackward)
		{
			if (sequence.OverrideSkipBackwardKeys == null)
			{
				skipBackwardKeys = VisualSequence.GetDefaultBackwardKeys();
			}
			else
			{
				skipBackwardKeys = sequence.OverrideSkipBackwardKeys;
			}
		}

		if (sequence.CanForcefullyEnd)
		{
			if (sequence.OverrideForcedEndKeys == null)
			{
				forcedEndKeys = VisualSequence.GetDefaultForcedEndKeys();
			}
			else
			{
				forcedEndKeys = sequence.OverrideForcedEndKeys;
			}	
		}
	}
	
	public void Start()
	{
		int sectionCount = sequence.GetSectionCount();
		for (int i = 0; i < sectionCount; i++)
		{
			SetEnabledSection(i, false);
		}
		
		// Index -1 lets EnterSection advance to section 0. With zero sections, -1 is already the
		// last index, so the sequence ends at once.
		sectionInfo.Index = -1;
		EnterSection(true, false);
	}

	public void Update(bool allowInput = true)
	{
		if (sectionInfo.State == SectionState.None)
			return;

		if (allowInput)
		{
			// Only one input is handled per frame: End takes precedence over forward, and forward
			// over backward.
			if (sequence.CanForcefullyEnd && HasPressedInput(InputType.End))
			{
				End(true);
			}
			else if (sequence.CanGoForward && HasPressedInput(InputType.Forward))
			{
				// A section cut off mid-animation is reset and disabled before the forced exit.
				// The next section is then entered at once, without waiting for the exit time.
				ResetCurrentSectionIfAnimating();
				ExitCurrentSection(true, true);
				EnterSection(true, true);
			}
			else if (sequence.CanGoBackward && HasPressedInput(InputType.Backward))
			{
				ResetCurrentSectionIfAnimating();
				ExitCurrentSection(false, true);
				EnterSection(false, true);
			}
		}

		// Runs after input, so a section just entered by a skip starts its timing this frame.
		AutoAdvanceSections();
	}

	private void AutoAdvanceSections()
	{
		// Example: with enter 0.5, duration 2 and exit 0.5 from start 10, the section is Staying
		// after 10.5, its exit begins after 12.5 and the next section starts after 13. The checks
		// cascade, so a long frame can pass several phases in one call.
		float now = UnityService.time;
		if (sectionInfo.State == SectionState.Entering)
		{
			if (now > sectionInfo.StartTime + sectionInfo.EnterDuration)
			{
				sectionInfo.State = SectionState.Staying;
			}
		}

		if (sectionInfo.State == SectionState.Staying)
		{
			if (now > sectionInfo.StartTime + sectionInfo.EnterDuration + sectionInfo.Duration)
			{
				// Not forced, so the exit animates unless its duration is zero.
				ExitCurrentSection(true, false);
				sectionInfo.State = SectionState.Exiting;
			}
		}

		if (sectionInfo.State == SectionState.Exiting)
		{
			if (now > sectionInfo.StartTime + sectionInfo.EnterDuration + sectionInfo.Duration + sectionInfo.ExitDuration)
			{
				EnterSection(true, false);
			}
		}
	}

	private void EnterSection(bool isForward, bool isForced)
	{
		// Moving forward from the last index ends the sequence instead; with 3 sections, index 2
		// going forward calls End(false).
		if (sectionInfo.Index >= sequence.GetSectionCount() - 1 && isForward)
		{
			End(false);
		}
		else
		{
			if (sectionInfo.Index >= 0)
				SetEnabledSection(sectionInfo.Index, false);

			// Going back from section 0 clamps to 0, so section 0 is entered again.
			sectionInfo.Index += isForward ? 1 : -1;
			if (sectionInfo.Index < 0)
				sectionInfo.Index = 0;

			SaveTimesAndDurations();
			sectionInfo.State = SectionState.Entering;

			// The entrance is skipped when a forced move meets the matching Skip flag, or when the
			// section has no enter time.
			bool doSkip = isForced && (isForward ? sequence.SkipSectionEntranceOnSkipForward : sequence.SkipSectionEntranceOnSkipBackward);
			doSkip |= (sectionInfo.EnterDuration == 0);

			SetEnabledSection(sectionInfo.Index, true);

			sequence.EnterSection(sectionInfo.Index, sectionInfo.EnterDuration, isForward, doSkip);
		}
	}

	private void ExitCurrentSection(bool isForward, bool isForced)
	{
		// Forced exits always skip their animation.
		bool doSkip = isForced || (sectionInfo.ExitDuration == 0);
		sequence.ExitSection(sectionInfo.Index, sectionInfo.ExitDuration, isForward, doSkip);
	}

	private void ResetCurrentSectionIfAnimating()
	{
		// Only a section in range and mid-animation is reset; a Staying section is exited as it
		// is.
		if (sectionInfo.Index >= 0 && sectionInfo.Index < sequence.GetSectionCount())
		{
			if (sectionInfo.State == SectionState.Entering || sectionInfo.State == SectionState.Exiting)
			{
				sequence.ResetAnimatingSection(sectionInfo.Index);
				SetEnabledSection(sectionInfo.Index, false);
			}
		}
	}

	private void SaveTimesAndDurations()
	{
		sectionInfo.StartTime = UnityService.time;
		sectionInfo.Duration = sequence.GetSectionDuration(sectionInfo.Index);
		sectionInfo.EnterDuration = sequence.GetSectionEnterDuration(sectionInfo.Index);
		sectionInfo.ExitDuration = sequence.GetSectionExitDuration(sectionInfo.Index);
	}

	private void SetEnabledSection(int sectionIndex, bool enabled)
	{
		// With automatic management off, these enable and disable calls do nothing.
		if (!sequence.AutoManageEnabledSections)
			return;

		sequence.SetEnabledSection(sectionIndex, enabled);
	}

	private void End(bool wasForced)
	{
		// Setting None stops later Update calls from advancing sections.
		sectionInfo.State = SectionState.None;
		sequence.End(wasForced);
	}

	private bool HasPressedInput(InputType inputType)
	{
		// Key lists are checked only on frames where some key went down; touches are checked on
		// every call.
		if (UnityService.anyKeyDown)
		{
			List<KeyCode> keys = null;
			switch (inputType)
			{
				case InputType.Forward: keys = skipForwardKeys; break;
				case InputType.Backward: keys = skipBackwardKeys; break;
				case InputType.End: keys = forcedEndKeys; break;
			}
			if (HasPressedAnyKeys(keys))
				return true;
		}
		
		if (inputType == sequence.TouchSkipType && HasTouched())
		{
			return true;
		}

		return false;
	}

	private bool HasPressedAnyKeys(List<KeyCode> keys)
	{
		for (int i = 0, count = keys.Count; i < count; i++)
		{
			if (UnityService.GetKeyDown(keys[i]))
				return true;
		}

		return false;
	}

	private bool HasTouched()
	{
		// True when any touch is in its Began phase, so a held finger triggers only once.
		for (int i = 0, count = UnityService.touchCount; i < count; i++)
		{
			Touch touch = UnityService.GetTouch(i);
			if (touch.phase == TouchPhase.Began)
			{
				return true;
			}
		}

		return false;
	}
}

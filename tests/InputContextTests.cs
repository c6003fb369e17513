/*
 * Tests input contexts, the visual sequence manager and small UI and coroutine helpers by driving
 * the simulated Player one frame at a time. Key listeners write into the shared log, and Step
 * presses keys, advances one frame, then returns and clears the log, so each assertion sees only
 * that frame's calls. Keys stay held until released, so a test releases a key before pressing it
 * again when it needs a fresh Down. Each test opens a TestWorld, so the player starts with no
 * objects and no input.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class InputContextTests
{
    /// <summary>
    /// Stores whatever context registers with it, so Make can check that adding
    /// InputContextComponent registers its context with a mapper on the same object; the coroutine
    /// test also reuses it as a plain MonoBehaviour host.
    /// </summary>
    private class Mapper : MonoBehaviour, IInputMapper
    {
        public IInputContext Context;

        public void Register(IInputContext context) => Context = context;
    }

    /// <summary>
    /// Three sections timed in frames of Player.DeltaTime: each shows for two frames, enters over
    /// one and a half and exits over one. Calls are recorded in Log, and SetEnabledSection records
    /// only enabling, as "+i".
    /// </summary>
    private class Sequence : VisualSequenceManager.VisualSequence
    {
        public readonly List<string> Log = new List<string>();

        public override int GetSectionCount() => 3;
        public override float GetSectionDuration(int i) => 2 * Player.DeltaTime;
        public override float GetSectionEnterDuration(int i) => 1.5f * Player.DeltaTime;
        public override float GetSectionExitDuration(int i) => Player.DeltaTime;
        public override void SetEnabledSection(int i, bool enable)
        {
            if (enable)
                Log.Add("+" + i);
        }

        public override void EnterSection(int i, float duration, bool isForward, bool doSkip) => Log.Add("in" + i);
        public override void ExitSection(int i, float duration, bool isForward, bool doSkip) => Log.Add("out" + i);
        public override void ResetAnimatingSection(int i) => Log.Add("reset" + i);
        public override void End(bool wasForced) => Log.Add("end" + wasForced);
    }

    /// <summary>
    /// The manager is not a component, so this object calls its Update once per player frame.
    /// </summary>
    private class Runner : MonoBehaviour
    {
        public VisualSequenceManager Manager;

        private void Update() => Manager.Update();
    }

    private readonly List<string> log = new List<string>();

    private InputContext Make(int priority)
    {
        var go = new GameObject("Context");
        var mapper = go.AddComponent<Mapper>();
        var component = go.AddComponent<InputContextComponent>();
        Assert.Same(component.Context, mapper.Context);
        component.Context.Priority = priority;
        component.Enable();
        return component.Context;
    }

    /// <summary>
    /// The listener records the name and state, and its return value decides whether the key is
    /// used up: the first assertion shows that a true return from the higher context keeps the
    /// lower one from seeing A.
    /// </summary>
    private Func<KeyCode, KeyState, bool> Key(string name, bool use = false) => (key, state) =>
    {
        log.Add(name + state);
        return use;
    };

    private string Step(params KeyCode[] presses)
    {
        foreach (var key in presses)
            Player.PressKey(key);
        Player.Step();
        var result = string.Join(",", log);
        log.Clear();
        return result;
    }

    [Fact]
    public void ContextsTakeInputHighestPriorityFirst()
    {
        using var world = new TestWorld();
        var low = Make(1);
        var high = Make(2);
        low.AddKeyListener(KeyCode.A, KeyState.Down, Key("lowA"));
        high.AddKeyListener(KeyCode.A, KeyState.Down, Key("highA", true));
        low.AddKeyListener(KeyCode.B, KeyState.Down, Key("lowB"));
        high.AddKeyListener(KeyCode.B, KeyState.Down, Key("highB"));
        // A is used up by the high context, so lowA never appears; B is not, so both contexts get
        // it, highest priority first.
        Assert.Equal("highADown,highBDown,lowBDown", Step(KeyCode.A, KeyCode.B));

        Player.ReleaseKey(KeyCode.B);
        // B is released first so that the next press counts as Down again; raising low above high
        // reverses the order.
        low.Priority = 3;
        Assert.Equal("lowBDown,highBDown", Step(KeyCode.B));

        // While an information dialog is open, neither context receives the key; after the dialog
        // closes, delivery resumes in the same order.
        var dialog = InformationDialog.Create("Busy");
        Player.ReleaseKey(KeyCode.B);
        Assert.Equal("", Step(KeyCode.B));
        dialog.Close(true);
        Player.ReleaseKey(KeyCode.B);
        Assert.Equal("lowBDown,highBDown", Step(KeyCode.B));

        // C has only Stay and Up listeners: the press frame and the following held frame each
        // report Stay, and the frame after release reports Up.
        low.AddKeyListener(KeyCode.C, KeyState.Stay, Key("c"));
        low.AddKeyListener(KeyCode.C, KeyState.Up, Key("c"));
        Assert.Equal("cStay", Step(KeyCode.C));
        Assert.Equal("cStay", Step());
        Player.ReleaseKey(KeyCode.C);
        Assert.Equal("cUp", Step());

        var ctrlS = new List<KeySet> { new KeySet(new List<KeyCode> { KeyCode.LeftControl, KeyCode.S }) };
        low.AddKeySetListener(ctrlS, KeyState.Down, (sets, state) =>
        {
            log.Add("ctrlS");
            return false;
        });
        // The set fires only when all its keys are held: S alone does nothing, Control alone does
        // nothing, and S pressed while Control is still held fires.
        Assert.Equal("", Step(KeyCode.S));
        Player.ReleaseKey(KeyCode.S);
        Assert.Equal("", Step(KeyCode.LeftControl));
        Assert.Equal("ctrlS", Step(KeyCode.S));

        high.AddInputListener("Submit", KeyState.Down, (input, state) =>
        {
            log.Add(input);
            return false;
        });
        Player.PressButton("Submit");
        Assert.Equal("Submit", Step());

        // The value is multiplied by four in the log, so an axis of 0.5 is logged as
        // "Horizontal2"; once removed, the listener gets nothing.
        Func<string, float, bool> axis = (name, value) =>
        {
            log.Add(name + value * 4);
            return false;
        };
        low.AddAxisListener("Horizontal", axis);
        Player.SetAxis("Horizontal", 0.5f);
        Assert.Equal("Horizontal2", Step());
        low.RemoveAxisListener("Horizontal", axis);
        Assert.Equal("", Step());
    }

    [Fact]
    public void VisualSequenceAdvancesSkipsGoesBackAndEnds()
    {
        using var world = new TestWorld();
        var runner = new GameObject("Runner").AddComponent<Runner>();
        var sequence = new Sequence { CanGoBackward = true, CanForcefullyEnd = true };
        runner.Manager = new VisualSequenceManager(sequence);
        // Steps one frame with the given keys, releases them so the next tap is a fresh press, and
        // returns the sequence log joined by spaces before clearing it.
        string Tap(params KeyCode[] keys)
        {
            Step(keys);
            foreach (var key in keys)
                Player.ReleaseKey(key);
            var result = string.Join(" ", sequence.Log);
            sequence.Log.Clear();
            return result;
        }

        // Trace: the first frame enables and enters section 0; after two more frames section 0
        // exits, and the next frame brings in section 1.
        Assert.Equal("+0 in0", Tap());
        TestWorld.Steps(2);
        Assert.Equal("out0", Tap());
        Assert.Equal("+1 in1", Tap());
        // Space during section 1 cuts its animation short: it is reset and exited, and section 2
        // starts.
        Assert.Equal("reset1 out1 +2 in2", Tap(KeyCode.Space));
        Assert.Equal("reset2 out2 +1 in1", Tap(KeyCode.LeftArrow));
        // Going back from section 1 reaches section 0; going back again from section 0 replays
        // section 0 rather than doing nothing.
        Tap(KeyCode.LeftArrow);
        Assert.Equal("reset0 out0 +0 in0", Tap(KeyCode.LeftArrow));
        // CanForcefullyEnd lets Escape end the sequence with End(true); after that, Space produces
        // no calls.
        Assert.Equal("end" + true, Tap(KeyCode.Escape));
        Assert.Equal("", Tap(KeyCode.Space));

        // A touch counts as a backward step here: after RightArrow moves to section 1, a began
        // touch returns to section 0. From section 0, two Spaces reach section 2, and a third ends
        // the sequence with End(false).
        sequence = new Sequence { CanGoBackward = true, TouchSkipType = VisualSequenceManager.InputType.Backward };
        runner.Manager = new VisualSequenceManager(sequence);
        Tap(KeyCode.RightArrow);
        Player.SetTouches(new Touch { phase = TouchPhase.Began });
        Assert.Equal("reset1 out1 +0 in0", Tap());
        Tap(KeyCode.Space);
        Tap(KeyCode.Space);
        Assert.Equal("reset2 out2 end" + false, Tap(KeyCode.Space));
    }

    [Fact]
    public void EventTriggerGraphicAndCoroutineHelpers()
    {
        using var world = new TestWorld();
        var go = new GameObject("Helpers");
        int clicks = 0, frames = 0;
        go.AddComponent<EventTrigger>().AddListenerForLeftButton(EventTriggerType.PointerClick, ev => clicks++);
        // A right-button click must not reach a listener added for the left button; only the left
        // click from TestWorld.Click is counted.
        go.GetComponent<EventTrigger>().OnPointerClick(new PointerEventData { button = PointerEventData.InputButton.Right });
        TestWorld.Click("Helpers");
        Assert.Equal(1, clicks);

        var image = go.AddComponent<Image>();
        image.color = new Color(0.2f, 0.4f, 0.6f);
        // SetAlpha changes only the alpha, leaving red, green and blue as set.
        image.SetAlpha(0.5f);
        Assert.Equal(new Color(0.2f, 0.4f, 0.6f, 0.5f), image.color);

        IEnumerator Count()
        {
            while (true)
            {
                frames++;
                yield return null;
            }
        }
        var runner = go.AddComponent<Mapper>();
        // StartCoroutine runs Count up to its first yield (frames 1) and one Step resumes it once
        // (frames 2). Stopping it nulls the handle, a second stop on the null handle is accepted,
        // and later frames add nothing.
        var coroutine = runner.StartCoroutine(Count());
        Player.Step();
        runner.StopAndNullCoroutine(ref coroutine);
        runner.StopAndNullCoroutine(ref coroutine);
        TestWorld.Steps(2);
        Assert.Equal(2, frames);
        Assert.Null(coroutine);
    }
}

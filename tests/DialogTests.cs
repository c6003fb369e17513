/*
 * Checks the shared Dialog behaviour through ConfirmationDialog, InformationDialog and
 * InformationDialog_WithoutInteraction. A dialog ignores clicks until its first frame, runs its
 * open and close animations, calls its callbacks once, and stacks above earlier dialogs by input
 * priority and camera depth. Clicks go through TestWorld.Click by object name and frames through
 * Player.Step, while private fields are reached by reflection to remove the animation or add extra
 * cameras. Priority and Depth read the values a dialog received on its InputContextComponent and
 * Camera.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DialogTests
{
    private static float Priority(Dialog dialog) => dialog.GetComponent<InputContextComponent>().Context.Priority;

    private static float Depth(Dialog dialog) => dialog.GetComponent<Camera>().depth;

    [Fact]
    public void DialogOpensAfterItsFramesAnimatesAndClosesOnce()
    {
        using var world = new TestWorld();
        int confirms = 0, cancels = 0, opens = 0, openEnds = 0, confirmEnds = 0, cancelEnds = 0;
        var dialog = ConfirmationDialog.Create("Sure?", () => confirms++, () => cancels++);
        dialog.OnOpen += () => opens++;
        dialog.OnEndOpenAnimation += () => openEnds++;
        dialog.OnEndAnimationAfterConfirm += () => confirmEnds++;
        var raycaster = dialog.GetComponent<GraphicRaycaster>();
        var background = dialog.GetComponent<DialogAnimation>().BackgroundImage;
        var panel = dialog.DialogTransform;

        // Before the first step the raycaster is off, so this click is ignored and nothing has
        // faded or scaled in yet.
        TestWorld.Click("Confirm");
        Assert.False(raycaster.enabled);
        Assert.Equal((0, 0, 0f, 0f), (confirms, opens, background.color.a, panel.localScale.x));

        // The first step enables clicks and raises OnOpen.
        Player.Step();
        Assert.True(raycaster.enabled);
        Assert.Equal(1, opens);
        TestWorld.Steps(5);
        Assert.InRange(background.color.a, 0.5f, 0.6f);
        TestWorld.Steps(5);
        // The panel scales past 1 while opening, sitting between 1.2 and 1.3 after ten steps,
        // before it settles at exactly 1.
        Assert.InRange(panel.localScale.x, 1.2f, 1.3f);
        Assert.Equal(0, openEnds);
        TestWorld.Steps(13);
        Assert.Equal((1, 1f, 1f), (openEnds, background.color.a, panel.localScale.x));

        // Clicks after the first confirm are ignored because the raycaster turns off as closing
        // starts, so confirm runs once and cancel never.
        TestWorld.Click("Confirm");
        TestWorld.Click("Confirm");
        TestWorld.Click("Blocker");
        Assert.Equal((1, 0), (confirms, cancels));
        Assert.False(raycaster.enabled);
        TestWorld.Steps(4);
        Assert.InRange(background.color.a, 0.05f, 0.2f);
        Assert.Equal(0, confirmEnds);
        TestWorld.Steps(2);
        // Six steps after confirming, the panel is at scale 0, the end event has fired and the
        // dialog is destroyed, which Unity's overloaded == reports as null.
        Assert.Equal((0f, 1), (panel.localScale.x, confirmEnds));
        Assert.True(dialog == null);

        var kept = ConfirmationDialog.Create("Again?", () => confirms++, () => cancels++);
        // With DestroyOnEnd off, the dialog survives its close, but its GameObject ends up
        // inactive.
        kept.DestroyOnEnd = false;
        kept.OnEndAnimationAfterCancel += () => cancelEnds++;
        Player.Step();
        // Of this Blocker click and the Cancel click, only one cancel is counted, as the assert
        // below shows.
        TestWorld.Click("Blocker");
        TestWorld.Click("Cancel");
        // The cancel end event waits for the next step.
        Assert.Equal(0, cancelEnds);
        Player.Step();
        Assert.Equal((1, 1, 1), (confirms, cancels, cancelEnds));
        Assert.False(kept == null || kept.gameObject.activeSelf);

        var still = ConfirmationDialog.Create("Still?");
        // With the private animation field cleared through reflection, opening and closing each
        // finish within a single step.
        typeof(Dialog).GetField("dialogAnimation", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(still, null);
        still.OnEndOpenAnimation += () => openEnds++;
        Player.Step();
        Assert.Equal(2, openEnds);
        TestWorld.Click("Confirm");
        Player.Step();
        Assert.True(still == null);
    }

    [Fact]
    public void StackedDialogsTakeTheNextPriorityAndDepthAndGiveThemBack()
    {
        using var world = new TestWorld();
        var first = InformationDialog.Create("one");
        var second = ConfirmationDialog.Create("two");
        // The first open dialog takes priority 10001 and depth 51; the one stacked on it takes
        // 10002 and 52.
        Assert.Equal((10001f, 51f, 10002f, 52f), (Priority(first), Depth(first), Priority(second), Depth(second)));

        second.DestroyOnEnd = false;
        second.Close(true);
        var extras = (List<Camera>)typeof(Dialog).GetField("extraCameras", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(second);
        var late = new GameObject("Late").AddComponent<Camera>();
        var early = new GameObject("Early").AddComponent<Camera>();
        late.depth = 5;
        early.depth = 2;
        extras.Add(late);
        extras.Add(early);
        // Reopening hands out depths upward from 52, with the extra cameras first and sorted by
        // their depth: Early (2) gets 52, Late (5) gets 53 and the dialog's own camera 54, while
        // the priority stays 10002.
        second.Open();
        Assert.Equal((52f, 53f, 54f, 10002f), (early.depth, late.depth, Depth(second), Priority(second)));

        second.Close(true);
        first.Close(true);
        var third = InformationDialog.Create("three");
        // Once both dialogs are closed their values are given back, so a new dialog starts again
        // at 10001 and 51.
        Assert.Equal((10001f, 51f), (Priority(third), Depth(third)));
        third.Close(true);
    }

    [Fact]
    public void InformationAndConfirmationDialogsRunTheirCallbacks()
    {
        using var world = new TestWorld();
        int calls = 0, confirms = 0, cancels = 0;
        // GetDefaultConfirmText is static, so the finally block resets it and later tests are not
        // affected.
        InformationDialog.GetDefaultConfirmText = () => "Fine";
        try
        {
            var info = InformationDialog.Create("Saved", onConfirm: () => calls++);
            Assert.Equal(("Saved", "Fine"), (info.Text.text, TestWorld.TextOf("Label")));
            Player.Step();
            // Clicking the blocker of an InformationDialog confirms it, which gives the first of
            // the two calls.
            TestWorld.Click("Blocker");
            TestWorld.Steps(2);

            InformationDialog.Create("Done", "Go", () => calls++);
            Assert.Equal("Go", TestWorld.TextOf("Label"));
            Player.Step();
            TestWorld.Click("Confirm");
            TestWorld.Steps(2);
            Assert.Equal(2, calls);

            var bare = InformationDialog.Create("No buttons", disableButtons: true);
            // With disableButtons, no object named Buttons remains.
            Assert.Null(TestWorld.Find("Buttons"));
            bare.Close(true);
        }
        finally
        {
            InformationDialog.GetDefaultConfirmText = null;
        }

        var quiet = InformationDialog_WithoutInteraction.Create("Wait");
        Player.Step();
        // InformationDialog_WithoutInteraction ignores Confirm, Cancel and blocker clicks; it
        // stays open with its raycaster on until Close(true).
        quiet.Confirm();
        quiet.Cancel();
        TestWorld.Click("Blocker");
        Player.Step();
        Assert.True(quiet.GetComponent<GraphicRaycaster>().enabled);
        Assert.Equal("Wait", TestWorld.TextOf("Text"));
        quiet.Close(true);
        Player.Step();

        ConfirmationDialog.Create("Retry?", () => confirms++, () => cancels++);
        Player.Step();
        // Cancel runs only the cancel callback.
        TestWorld.Click("Cancel");
        Assert.Equal((0, 1), (confirms, cancels));
        TestWorld.Steps(2);
        ConfirmationDialog.Create("Retry?", () => confirms++, () => cancels++);
        Player.Step();
        TestWorld.Click("Confirm");
        Assert.Equal((1, 1), (confirms, cancels));
    }
}

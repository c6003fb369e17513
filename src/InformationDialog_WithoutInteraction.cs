/*
 * Shows a text-only dialog whose Confirm and Cancel do nothing, so buttons, Submit and blocker
 * clicks cannot close it and only code can.
 */
using TMPro;
using UnityEngine;

public class InformationDialog_WithoutInteraction : Dialog
{
    [SerializeField]
    private TextMeshProUGUI dialogText;

    public static InformationDialog_WithoutInteraction Create(string text)
    {
        var dialog = (InformationDialog_WithoutInteraction)Create("Dialogs/Information Dialog Without Interaction", null, null);

        dialog.dialogText.text = text;

        return dialog;
    }

    public override void Confirm()
    {
    }

    public override void Cancel()
    {
    }
}

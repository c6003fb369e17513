using System;
using TMPro;
using UnityEngine;

/// <summary>
/// Question dialog with two buttons. Confirm runs onConfirm; Cancel and the click blocker run
/// onCancel.
/// </summary>
public class ConfirmationDialog : Dialog
{
    [Header("Confirmation Dialog")]
    [SerializeField]
    private TextMeshProUGUI dialogText;

    public static ConfirmationDialog Create(string text, Action onConfirm = null, Action onCancel = null)
    {
        var dialog = (ConfirmationDialog)Dialog.Create("Dialogs/Confirmation Dialog", onConfirm, onCancel);

        dialog.dialogText.text = text;

        return dialog;
    }
}

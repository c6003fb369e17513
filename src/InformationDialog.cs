/*
 * Shows a message dialog from the Information Dialog prefab with a single confirm label.
 */
using System;
using TMPro;
using UnityEngine;

public class InformationDialog : Dialog
{
    public TextMeshProUGUI Text => dialogText;
    public static Func<string> GetDefaultConfirmText;

    [Header("Information Dialog")]
    [SerializeField]
    private TextMeshProUGUI dialogText;

    [SerializeField]
    private TextMeshProUGUI confirmLabel;

    [SerializeField]
    private GameObject buttonsParent;


    public static InformationDialog Create(string text, string confirmText = null, Action onConfirm = null, bool disableButtons = false)
    {
        // onConfirm is passed as both the confirm and the cancel callback, so closing through the
        // cancel button or the click blocker runs it too.
        var dialog = (InformationDialog)Create("Dialogs/Information Dialog", onConfirm, onConfirm);

        dialog.dialogText.text = text;

        // An explicit label wins; otherwise the static provider's text is used, or null if no
        // provider is set.
        if (dialog.confirmLabel != null)
            dialog.confirmLabel.text = confirmText ?? GetDefaultConfirmText?.Invoke();

        if (dialog.buttonsParent != null && disableButtons)
            dialog.buttonsParent.SetActive(false);

        return dialog;
    }
}

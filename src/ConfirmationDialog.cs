using System;

/// <summary>
/// A dialog with Confirm and Cancel. (Declared; the dialogs work fills it.)
/// </summary>
public class ConfirmationDialog : Dialog
{
    public static ConfirmationDialog Create(string text, Action onConfirm = null, Action onCancel = null) => throw new NotImplementedException();
}

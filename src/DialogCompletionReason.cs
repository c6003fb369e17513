/// <summary>
/// Outcome of a dialog: Confirm, Cancel, or the default None.
/// </summary>
internal enum DialogCompletionReason
{
    None,
    Confirm,
    Cancel
}

/// <summary>
/// What a licence check tells the dialog: the text to show, and whether it is an error.
/// </summary>
public struct LicenseCheckMessage
{
    public bool IsError;
    public string Message;

    public LicenseCheckMessage(bool isError, string message)
    {
        IsError = isError;
        Message = message;
    }
}

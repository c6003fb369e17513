/// <summary>
/// Possible outcomes of a license check, with Error as the default zero value.
/// </summary>
public enum LicenseCheckResponseType
{
    Error,
    WrongFormat,
    Ok,
    DoesNotExist,
    UsedTooMuch,
    UsedTooMuchInPeriod,
    Expired,
    NeedsUpdatedProduct,
    ServerMessage,
    IncompatibleOS
};

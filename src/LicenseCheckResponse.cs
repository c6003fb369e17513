/*
 * Holds the server's license-check reply as deserialized from JSON: result code, features, use
 * counts, expiry dates, minimum version and server message.
 */
using System;

public class LicenseCheckResponse
{
    public LicenseCheckResponseType Result;

    public string ProductId;

    public LicenseFeatures Features;

    public int? UsesLeft;
    public int Uses;
    public DateTime? ExpirationDate;
    public int MinProductVersion;

    public DateTime? DlcExpirationDate;
    
    public string ServerMessage;
    public DateTime ServerDateTime;
}

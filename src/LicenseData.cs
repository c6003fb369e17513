/*
 * Holds a stored license: the user's ID and key, its features and the main and DLC expiry dates.
 * The parameterless constructor leaves every field at its default.
 */
using System;

public class LicenseData
{
    public string ID;
    public string Key;
    public LicenseFeatures Features;
    public DateTime? ExpirationDate;
    public DateTime? DlcExpirationDate;
    
    public LicenseData()
    {
    }
    
    public LicenseData(string id, string key, LicenseFeatures features, DateTime?  expirationDate, DateTime? dlcExpirationDate)
    {
        ID = id;
        Key = key;
        Features = features;
        ExpirationDate = expirationDate;
        DlcExpirationDate = dlcExpirationDate;
    }
}

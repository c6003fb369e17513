/*
 * Tracks whether the license-expired and DLC-expired messages were already shown.
 */
using System;

public class LicenseDynamicData
{
    [NonSerialized]
    public bool HasShownLicenseExpiredMessage = false;
    public bool HasShownDlcExpiredMessage = false;
}

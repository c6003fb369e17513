/*
 * Loads a legacy encrypted XML userdata file into a static singleton. Load reads and decrypts
 * "Internal/userdata" through UserdataIO, then parses the text with the private constructor. Only
 * a successful read and parse assigns Instance and returns true; any failure, thrown or not,
 * leaves Instance null and returns false. The constructor needs a Version element, while every
 * other element is optional and is skipped when missing or empty. A DLC expiration date, when
 * present, also turns on the AllDlc flag.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using Newtonsoft.Json;

namespace LegacyUserdataNamespace
{
    public class LegacyUserdata
    {
        public static LegacyUserdata Instance;
        public int Version { get; private set; }
        public string Email;
        public string Key;
        public LicenseFeatures LicenseFeatures;
        public DateTime? ExpirationDate;
        public DateTime? DlcExpirationDate;
        public bool BoughtFullGame;
        /// <summary>
        /// Starts empty; the constructor may replace it with a set read from JSON, which readonly
        /// allows inside a constructor.
        /// </summary>
        public readonly HashSet<string> Purchases = new HashSet<string>();

        LegacyUserdata() { }

        LegacyUserdata(string xmlString)
        {
            var xdocument = XDocument.Parse(xmlString);

            // Version is mandatory: a missing element or non-integer text throws, and Load catches
            // this and returns false.
            Version = int.Parse( xdocument.Root.Element("Version").Value );

            var email = xdocument.Root.Element("Email");
            if (email != null && email.Value != "")
            {
                Email = email.Value;
            }

            var key = xdocument.Root.Element("Key");
            if (key != null && key.Value != "")
            {
                Key = key.Value;
            }

            var boughtFullGame = xdocument.Root.Element("BoughtFullGame");
            if (boughtFullGame != null && boughtFullGame.Value != "")
            {
                BoughtFullGame = bool.Parse(boughtFullGame.Value);
            }

            var expirationDate = xdocument.Root.Element("ExpirationDate");
            if (expirationDate != null && expirationDate.Value != "")
            {
                // Dates must be a four-digit year, a two-digit month and a two-digit day,
                // separated by dashes, in invariant culture, or ParseExact throws.
                ExpirationDate = DateTime.ParseExact(expirationDate.Value, "yyyy-MM-dd", CultureInfo.InvariantCulture);
            }

            var licenseFeatures = xdocument.Root.Element("LicenseFeatures");
            if (licenseFeatures != null && licenseFeatures.Value != "")
            {
                // The flags are stored as their integer value, e.g. "6" becomes SheetMusic |
                // DlcStarterPack.
                LicenseFeatures = (LicenseFeatures) int.Parse(licenseFeatures.Value);
            }

            var dlcExpirationDate = xdocument.Root.Element("DlcExpirationDate");
            if (dlcExpirationDate != null && dlcExpirationDate.Value != "")
            {
                DlcExpirationDate = DateTime.ParseExact(dlcExpirationDate.Value, "yyyy-MM-dd", CultureInfo.InvariantCulture);
            }
            else
            {
                // Fallback: when DlcExpirationDate is missing or empty, a LicenseExpirationDate
                // element supplies the value instead.
                var freeTrialExpirationDate = xdocument.Root.Element("LicenseExpirationDate");
                if (freeTrialExpirationDate != null && freeTrialExpirationDate.Value != "")
                {
                    DlcExpirationDate = DateTime.ParseExact(freeTrialExpirationDate.Value, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                }
            }

            // Any DLC expiration date implies AllDlc, e.g. stored flags 2 together with a date
            // become 3.
            if ( ( LicenseFeatures & LicenseFeatures.AllDlc ) == 0 &&
                 DlcExpirationDate.HasValue)
            {
                LicenseFeatures |= LicenseFeatures.AllDlc;
            }

            var purchasesXml = xdocument.Root.Element("Purchases");
            
            if (purchasesXml != null)
            {
                // An empty Purchases element keeps the initial empty set; otherwise its text is
                // parsed as a JSON string array.
                if (purchasesXml.Value != "")
                {
                    Purchases = JsonConvert.DeserializeObject<HashSet<string>>(purchasesXml.Value);
                }
            }
            else
            {
                Purchases = new HashSet<string>();
            }
        }

        public static bool Load()
        {
            try
            {
                string decryptedString;
                if ( UserdataIO.CreateInstance().ReadFromFile("Internal/userdata", out decryptedString) )
                {
                    Instance = new LegacyUserdata(decryptedString);
                    return true;
                }
            }
            catch (Exception) { }
            
            Instance = null;
            return false;
        }
    }
}

using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Checks licences with the server named by the setting "License Server" in Resources, and saves an
/// accepted licence in Userdata.
/// </summary>
public class LicenseChecker : LicenseCheckerBase
{
	private class ServerSetting
	{
		public string CheckURL;
		public string ConfirmURL;
	}

	private static ServerSetting setting;

	private static ServerSetting Setting =>
		setting ??= JsonConvert.DeserializeObject<ServerSetting>(Resources.Load<TextAsset>("License Server").text);

	public override string WebserverCheckURL => Setting.CheckURL;
	public override string WebserverConfirmURL => Setting.ConfirmURL;

	public override string LanguageZone => Language.CurrentZone.ToZoneName();

	public override int VersionAsInt => Version.AsInt;
	public override string VersionAsString => Version.AsString;

	public override string GetVersionAsString(int version) => Version.GetVersionAsString(version);

	protected override bool UpdateUserData(string id, string key, LicenseCheckResponse response)
	{
		Userdata.License = new LicenseData(id, key, response.Features, response.ExpirationDate, response.DlcExpirationDate);
		return Userdata.Save();
	}
}

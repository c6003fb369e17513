/*
 * Checks a license ID and key against a web server and turns the answer into a message for the
 * dialog. CheckLicenseWithServer posts the form built by BuildForm. It then sorts the reply into a
 * transport error, unparsable JSON, an empty result, an Ok result or a server-reported failure,
 * and each path ends in one call to the result callback. On Ok, the subclass stores the license
 * through UpdateUserData; if that succeeds, the same form is posted to the confirm URL. Subclasses
 * supply the URLs, language zone, version data and storage.
 */
using System;
using System.Collections;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

public abstract class LicenseCheckerBase : ILicenseChecker
{
	/// <summary>
	/// Sent as the Platform field and named in the incompatible-OS message.
	/// </summary>
	protected const string PlatformString = "Windows";
	
	public abstract string WebserverCheckURL { get; }
	public abstract string WebserverConfirmURL { get; }
	
	public abstract string LanguageZone { get; }
	
	/// <summary>
	/// The version of the game as an int. Must be formatted as MMmmff, where M is major version, m is minor version and f is fix#.
	/// </summary>
	public abstract int VersionAsInt { get; }
	
	/// <summary>
	/// The version of the game as a string, formatted as a version necessary to get the app, e.g. 2.31 / v2.31 / 2.31.01
	/// </summary>
	public abstract string VersionAsString { get; }
	
	/// <summary>
	/// Turns an int version, such as the server's MinProductVersion, into display text for the
	/// needs-update message.
	/// </summary>
	public abstract string GetVersionAsString(int version);

	// Methods
	
	protected abstract bool UpdateUserData(string id, string key, LicenseCheckResponse response);
	
	public virtual IEnumerator CheckLicenseWithServer(string id, string key, Action<LicenseCheckMessage, LicenseCheckResponse> result)
	{
		var form = BuildForm(id, key);
		
		// Send request
		UnityWebRequest wwwResponse = UnityWebRequest.Post(WebserverCheckURL, form);
		yield return wwwResponse.SendWebRequest();
		
		// Check for HTML errors
		if (!string.IsNullOrEmpty(wwwResponse.error))
		{
			result(HTMLErrorMessage(wwwResponse.error), null);
			yield break;
		}
		
		Debug.Log(wwwResponse.downloadHandler.text);
		
		var licenseResponse = DeserializeLicenseResponse(wwwResponse.downloadHandler.text, out var errorMessage);
		// A parse failure comes back through errorMessage. A body of JSON null parses without
		// error but yields null, which takes the generic-error branch below.
		if (errorMessage.HasValue)
		{
			result(errorMessage.Value, null);
			yield break;
		}

		if (licenseResponse == null)
		{
			result(GenericErrorMessage(), null);
			yield break;
		}
		
		if (licenseResponse.Result == LicenseCheckResponseType.Ok)
		{
			yield return HandleOkResponse(id, key, form, licenseResponse, result);
		}
		else
		{
			result(HandleErrorResponse(licenseResponse), null);
		}
	}
	
	/// <summary>
	/// The form is reused unchanged for the confirm request, so both posts carry the same fields
	/// and the same client timestamp.
	/// </summary>
	protected virtual WWWForm BuildForm(string id, string key)
	{
		WWWForm form = new WWWForm();
		form.AddField("UserId", id);
		form.AddField("UserKey", key);
		form.AddField("LanguageZone", LanguageZone);
		form.AddField("ProductVersion", VersionAsInt);
		form.AddField("Platform", PlatformString);
		// UTC ticks, sent as a decimal string.
		form.AddField("ClientDateTimeTicks", DateTime.UtcNow.Ticks.ToString());
		form.AddField("DeviceId", GetDeviceId());

		return form;
	}
	
	protected virtual LicenseCheckMessage HTMLErrorMessage(string error)
	{
		string msg = Language.Get("key-checker/error") + "\n" + string.Format(Language.Get("key-checker/html-error-code"), error);
		
		return new LicenseCheckMessage(true, msg);
	}
	
	protected virtual LicenseCheckResponse DeserializeLicenseResponse(string responseText, out LicenseCheckMessage? errorMessage)
	{
		try
		{
			errorMessage = null;
			var response = JsonConvert.DeserializeObject<LicenseCheckResponse>(responseText);
			return response;
		}
		catch (Exception e)
		{
			Debug.LogException(e);

			Debug.LogError("response was:\n" + responseText);

			errorMessage = new LicenseCheckMessage(true, Language.Get("key-checker/wrong-format-from-server"));
			return null;
		}
	}
	
	protected virtual LicenseCheckMessage GenericErrorMessage()
	{
		return new LicenseCheckMessage(true, Language.Get("key-checker/error"));
	}
	
	protected virtual IEnumerator HandleOkResponse(string id, string key, WWWForm form, LicenseCheckResponse response, Action<LicenseCheckMessage, LicenseCheckResponse> result)
	{
		// Saving the license is left to the subclass; the confirm request is sent only when the
		// save reports success.
		bool updateSuccess = UpdateUserData(id, key, response);
		
		Debug.Log("User data save was " + (updateSuccess ? "" : "not ") + "successful");
		
		if (updateSuccess)
		{
			UnityWebRequest wwwResponse = UnityWebRequest.Post(WebserverConfirmURL, form);
			yield return wwwResponse.SendWebRequest();

			// Confirm failures and any non-empty confirm body are only logged; they do not change
			// the outcome.
			if (!string.IsNullOrEmpty(wwwResponse.error))
			{
				Debug.LogWarning(wwwResponse.error);
			}
			else if(!string.IsNullOrEmpty(wwwResponse.downloadHandler.text))
			{
				Debug.LogWarning(wwwResponse.downloadHandler.text);
			}
		}

		// Reached whether or not saving or confirming worked, so the caller always gets a success
		// message paired with the response.
		result(new LicenseCheckMessage(false, null), response);
	}
	
	protected virtual LicenseCheckMessage HandleErrorResponse(LicenseCheckResponse response)
	{
		string msg;
		
		switch (response.Result)
		{
			case LicenseCheckResponseType.DoesNotExist:
				msg = Language.Get("key-checker/invalid");
				break;
			case LicenseCheckResponseType.UsedTooMuch:
			case LicenseCheckResponseType.UsedTooMuchInPeriod:
				msg = Language.Get("key-checker/limit");
				break;
			case LicenseCheckResponseType.Expired:
				// Formats the expiration date as yyyy/MM/dd inside the localized text.
				msg = string.Format(Language.Get("key-checker/expired-on-date"), response.ExpirationDate.Value.ToString("yyyy/MM/dd"));
				break;
			case LicenseCheckResponseType.NeedsUpdatedProduct:
				// Fills the template with the app name, the minimum version the server requires
				// and this build's version.
				msg = string.Format(Language.Get("key-checker/needs-update"), Language.Get("app-name"), GetVersionAsString(response.MinProductVersion), VersionAsString);
				break;
			case LicenseCheckResponseType.ServerMessage:
				msg = string.Format("{0}\n{1}", Language.Get("key-checker/server-message"), response.ServerMessage);
				break;
			case LicenseCheckResponseType.WrongFormat:
				msg = string.Format("{0} {1}", Language.Get("key-checker/wrong-format"), string.Format(Language.Get("key-checker/one-time-mistake-contact"), VersionAsString));
				break;
			case LicenseCheckResponseType.IncompatibleOS:
				msg = string.Format(Language.Get("key-checker/incompatible-os"), PlatformString);
				break;
			// Unrecognised result codes fall through to the generic error text.
			case LicenseCheckResponseType.Error:
			default:
				msg = Language.Get("key-checker/error");
				break;
		}
		
		return new LicenseCheckMessage(true, msg);
	}
	
	/// <summary>
	/// Filled on first use by GetDeviceId. It stays null if hashing failed, so the next call tries
	/// again.
	/// </summary>
	private string cachedDeviceID;

	protected string GetDeviceId()
	{
		if (cachedDeviceID == null)
		{
			cachedDeviceID = ComputeDeviceId();
		}
		
		return cachedDeviceID;
	}

	/// <summary>
	/// Hashes the platform device identifier with SHA-1 and keeps only the first five bytes as
	/// lowercase hex, so the ID sent is ten characters long. Any exception is logged and yields
	/// null.
	/// </summary>
	protected static string ComputeDeviceId()
	{
		try
		{
			var identFull = SystemInfo.deviceUniqueIdentifier;
			
			var encoder = new UTF8Encoding();
			
			var bytes = encoder.GetBytes(identFull);
			var sha1Provider = new System.Security.Cryptography.SHA1Managed();
			var hashed = sha1Provider.ComputeHash(bytes);

			var builder = new StringBuilder();
			// Min guards against a hash shorter than five bytes; SHA-1 gives twenty.
			int maxLength = Mathf.Min(hashed.Length, 5);
			for (int i = 0; i < maxLength; ++i)
			{
				builder.Append(hashed[i].ToString("x2"));
			}

			return builder.ToString();
		}
		catch (Exception e)
		{
			Debug.LogError(e.Message);
			return null;
		}
	}
}

/*
 * Contract for a coroutine that checks an id and key with a server and reports a message and
 * response through a callback.
 */
using System;
using System.Collections;

public interface ILicenseChecker
{
    IEnumerator CheckLicenseWithServer(string id, string key, Action<LicenseCheckMessage, LicenseCheckResponse> result);
}

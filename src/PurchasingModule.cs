/*
 * Exposes purchase callbacks, overridable localized billing texts and the purchase entry points.
 * DisplayBillingUnavailableMessage opens an information dialog with the billing-unavailable text.
 */
using System;
using UnityEngine;

public class PurchasingModule : MonoBehaviour
{
	public Action<string> OnPurchaseSuccess;
	public Action<string> OnPurchaseFailure;
	public Action OnPurchasesRestored;
	public Action OnIAPInitialized;
	
	// Localized text

	protected virtual string ContactingStoreText => Language.Get("billing-contacting");
	/// <summary>
	/// Each text is looked up through Language on every access, so a language change shows on the
	/// next read.
	/// </summary>
	protected virtual string BillingFailedText => Language.Get("billing-failed");
	protected virtual string DuplicateTransactionText => Language.Get("duplicate-transaction");
	protected virtual string BillingUnavailableText => Language.Get("billing-unavailable");
	protected virtual string RestorePurchasesFailedText => Language.Get("billing-restore-failed");

	// API

	public void InitiatePurchase(string id)
	{}

	public void RestorePurchases()
	{}

	public bool IsInitialized()
	{
		return false;
	}

	public void DisplayBillingUnavailableMessage()
	{
		InformationDialog.Create(BillingUnavailableText);
	}
}

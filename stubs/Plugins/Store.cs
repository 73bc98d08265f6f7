// Stand-in for the app store's in-app purchases (not rebuilt): logs what it is asked; a purchase
// answers unpaid at once, unless a test's own call makes it answer paid.
using System;
using UnityEngine;

public static class Store
{
	// The purchase's result: success, the product id, and the error when it was not paid.
	public static event Action<bool, string, string> OnPurchaseComplete;

	static bool answersPaid;

	// Stand-in's own: whether purchases answer paid from now on.
	public static void SetAnswersPaid(bool paid)
	{
		answersPaid = paid;
	}

	// Stand-in's own: forgets every listener and answers unpaid again (a test's fresh start; the
	// engine's Reset drops objects without their OnDestroy, which would unregister them).
	public static void Reset()
	{
		OnPurchaseComplete = null;
		answersPaid = false;
	}

	public static void Buy(string productId)
	{
		Debug.Log("Store: Buy " + productId + " (" + (answersPaid ? "paid" : "unpaid") + ")");
		if (OnPurchaseComplete != null)
		{
			OnPurchaseComplete(answersPaid, productId, answersPaid ? null : "The purchase was not paid");
		}
	}
}

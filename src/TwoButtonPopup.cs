using System;
using UnityEngine;
using UnityEngine.UI;

// A question with yes and no: a press hides it, then runs that answer's callback.
public class TwoButtonPopup : MonoBehaviour
{
	public Text messageText;

	Action yesCallback;
	Action noCallback;

	public void Init(string text, Action yes, Action no)
	{
		messageText.text = text;
		yesCallback = yes;
		noCallback = no;
		gameObject.SetActive(true);
	}

	public void OnYesPressed()
	{
		gameObject.SetActive(false);
		if (yesCallback != null)
		{
			yesCallback();
		}
	}

	public void OnNoPressed()
	{
		gameObject.SetActive(false);
		if (noCallback != null)
		{
			noCallback();
		}
	}
}

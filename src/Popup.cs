/*
 * Both Init overloads go through Show, which stores the callbacks and activates the panel, and
 * then pick which buttons show. The one-button form stores its callback as the yes callback, so
 * OnOkPressed simply reuses OnYesPressed.
 */
using UnityEngine;
using UnityEngine.UI;

// A message box with either one button or a yes/no pair; a press hides it, then runs the callback.
public class Popup : MonoBehaviour
{
	public delegate void PopupDelegate();

	public Text messageText;
	public GameObject okButton;
	public GameObject yesButton;
	public GameObject noButton;

	PopupDelegate yesCallback;
	PopupDelegate noCallback;

	/// <summary>
	/// With showButton false no button shows, so the popup stays up until Hide or another Init is
	/// called.
	/// </summary>
	public void Init(string text, PopupDelegate buttonCallback, bool showButton)
	{
		Show(text, buttonCallback, null);
		okButton.SetActive(showButton);
		yesButton.SetActive(false);
		noButton.SetActive(false);
	}

	public void Init(string text, PopupDelegate yes, PopupDelegate no)
	{
		Show(text, yes, no);
		okButton.SetActive(false);
		yesButton.SetActive(true);
		noButton.SetActive(true);
	}

	void Show(string text, PopupDelegate yes, PopupDelegate no)
	{
		SetText(text);
		yesCallback = yes;
		noCallback = no;
		gameObject.SetActive(true);
	}

	public void SetText(string text)
	{
		messageText.text = text;
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void OnOkPressed()
	{
		OnYesPressed();
	}

	public void OnYesPressed()
	{
		Hide();
		// Hide runs before the callback, so a callback that opens this popup again with Init is
		// not hidden straight away.
		if (yesCallback != null)
		{
			yesCallback();
		}
	}

	public void OnNoPressed()
	{
		Hide();
		if (noCallback != null)
		{
			noCallback();
		}
	}
}

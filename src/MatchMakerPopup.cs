/*
 * Matchmaking status popup with refresh and close buttons and an optional 15-second countdown.
 * Update runs the countdown only while its text is visible, using unscaled time so that a zero
 * timeScale does not stop it. When the countdown reaches zero, the timer text is hidden and
 * onTimerEnd is called.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class MatchMakerPopup : MonoBehaviour
{
    public Action onTimerEnd;
    public Action onCloseButtonPressed;
    public Text statusText;
    public Text timerText;
    public Button refreshButton;
    public Button closeButton;

    private const int timerMaxCount = 15;
    private float time;

    private void Update()
    {
        if (!timerText.gameObject.activeSelf)
            return;

        time -= Time.unscaledDeltaTime;

        // The cast binds before the division, so 74.6 s left becomes 74 and is shown as 1:14.
        int minutes = (int) time / 60;
        int seconds = (int) time % 60;

        timerText.text = "开始游戏还需" + minutes + ":" + seconds.ToString("00");

        if (time <= 0)
        {
            StopTimer();

            if(onTimerEnd != null)
                onTimerEnd();
        }
    }

    private void OnDestroy()
    {
        CancelInvoke();
    }

    /// <summary>
    /// Showing the popup always hides the countdown, so call StartTimer afterwards to run it.
    /// </summary>
    public void Show(string msg)
    {
        statusText.text = msg;
        gameObject.SetActive(true);

        ShowLeaveButton(false);
        timerText.gameObject.SetActive(false);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public bool IsVisible()
    {
        return gameObject.activeSelf;
    }

    public void ShowLeaveButton(bool show)
    {
    }

    public void ShowRefreshButton(bool show)
    {
        refreshButton.gameObject.SetActive(show);
    }

    public void ShowCloseButton(bool show)
    {
        closeButton.gameObject.SetActive(show);
    }

    public void StartTimer()
    {
        // Only an idle timer is reset, so repeated StartTimer calls do not extend a running
        // countdown.
        if (!timerText.gameObject.activeSelf)
        {
            time = timerMaxCount;
            timerText.gameObject.SetActive(true);
        }
    }

    public void StopTimer()
    {
        timerText.gameObject.SetActive(false);
        time = 0;
    }

    public void OnRefreshPressed()
    {
        PhotonMatchMaker.SharedInstance().ConnectToServer();
    }

    public void OnClosePressed()
    {
        if (onCloseButtonPressed != null)
            onCloseButtonPressed();

        Hide();
    }
}

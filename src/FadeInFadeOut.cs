using System;
using System.Collections;
using UnityEngine;

// A full-screen fade: FadeIn shows the panel and, fadeTime seconds later, calls OnFadeInComplete.
public class FadeInFadeOut : MonoBehaviour
{
	public float fadeTime = 1f;
	public Action OnFadeInComplete;

	public void FadeIn()
	{
		gameObject.SetActive(true);
		StartCoroutine(FadeInRoutine());
	}

	IEnumerator FadeInRoutine()
	{
		yield return new WaitForSeconds(fadeTime);
		if (OnFadeInComplete != null)
		{
			OnFadeInComplete();
		}
	}
}

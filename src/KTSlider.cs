using System;
using UnityEngine;

// A meter (health, thirst, hunger) from 0 to its maximum; tells when it runs low and when it empties.
public class KTSlider : MonoBehaviour
{
	public event Action SliderEmpty;
	public event Action SliderLessThan20;
	public event Action SliderLessThan30;

	float maxValue;
	float currentValue;

	public float CurrentValue { get { return currentValue; } }

	public void Init(float value)
	{
		maxValue = value;
		currentValue = value;
	}

	public void Refill()
	{
		currentValue = maxValue;
	}

	public void IncrementCurrentHealth(float value)
	{
		currentValue = Mathf.Clamp(currentValue + value, 0, maxValue);
	}

	// Returns true when this takes the meter to empty. Each warning is raised as the value
	// falls below 30% or 20% of the maximum, not again while it stays below.
	public bool DecrementSliderValue(float value)
	{
		float before = currentValue;
		currentValue = Mathf.Clamp(currentValue - value, 0, maxValue);

		if (before >= 0.3f * maxValue && currentValue < 0.3f * maxValue && SliderLessThan30 != null)
		{
			SliderLessThan30();
		}
		if (before >= 0.2f * maxValue && currentValue < 0.2f * maxValue && SliderLessThan20 != null)
		{
			SliderLessThan20();
		}
		if (before > 0 && currentValue <= 0)
		{
			if (SliderEmpty != null)
			{
				SliderEmpty();
			}
			return true;
		}
		return false;
	}
}

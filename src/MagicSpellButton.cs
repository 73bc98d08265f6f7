using UnityEngine;

// The charges of each magic spell, saved in PlayerPrefs.
public class MagicSpellButton : MonoBehaviour
{
	static string Key(Constants.MagicType magicType)
	{
		return "MagicSpellCount_" + magicType;
	}

	public static int GetMagicSpellCount(Constants.MagicType magicType)
	{
		return PlayerPrefs.GetInt(Key(magicType), 0);
	}

	// Adds value charges (negative to spend); the count never goes below zero.
	public static void UpdateMagicSpellCount(Constants.MagicType magicType, int value)
	{
		int count = GetMagicSpellCount(magicType) + value;
		if (count < 0)
		{
			count = 0;
		}
		PlayerPrefs.SetInt(Key(magicType), count);
		PlayerPrefs.Save();
	}

	// Gives the spell one charge, so its button shows.
	public static void Unlock(Constants.MagicType magicType)
	{
		UpdateMagicSpellCount(magicType, 1);
	}
}

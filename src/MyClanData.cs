using UnityEngine;

// One of the player's clan members that BossAndClanController places.
[System.Serializable]
public class MyClanData
{
	public int familyNumber;
	public bool shouldBeNear;
	public Material skinMat;
}

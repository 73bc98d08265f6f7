using UnityEngine;

// Places the surprises of an adventure and gives the starting magic item in a match.
public class SurpriseObjectController : MonoBehaviour
{
	public void Init()
	{
		throw new System.NotImplementedException("Quest items: placing the surprises");
	}

	public void SetupStartingMagicItem(KTPlayer player)
	{
		throw new System.NotImplementedException("Quest items: the starting magic item");
	}
}

using UnityEngine;

// Places the surprises of an adventure and gives the starting magic item in a match.
public class SurpriseObjectController : MonoBehaviour
{
	// The surprises, placed in turn on the points (the first prefab on the first point, and so on,
	// starting again from the first prefab when the points outnumber them).
	public SurpriseObject[] surprisePrefabs;

	// Where the surprises are placed.
	public Transform[] surprisePoints;

	// The spell a player starts a match with.
	public Constants.MagicType startingMagicType;

	// Called when a game starts (GameController.InitializeItems).
	public void Init()
	{
		for (int i = 0; i < surprisePoints.Length; i++)
		{
			SurpriseObject prefab = surprisePrefabs[i % surprisePrefabs.Length];
			Instantiate(prefab, surprisePoints[i].position, surprisePoints[i].rotation);
		}
	}

	// A player who has no charge of the starting spell gets one.
	public void SetupStartingMagicItem(KTPlayer player)
	{
		if (MagicSpellButton.GetMagicSpellCount(startingMagicType) > 0)
		{
			return;
		}
		MagicSpellButton.Unlock(startingMagicType);
		GameController.SharedController().uiController.UpdateGameUI();
	}
}

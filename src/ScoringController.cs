using UnityEngine;

// Sends an online match's score to the leaderboard service; with no such service here, it logs it.
public class ScoringController : MonoBehaviour
{
	public void SubmitScore(int score)
	{
		Debug.Log("Score submitted: " + score);
	}
}

using UnityEngine;

// Runs an offline battle: the level's opponents stand at the battle's points and the clock counts
// down in the game screen's timeText. GameController ends it: three gains win, and a death or the
// clock running out (it calls SliderEmpty) loses it, through GameOver and one of the sounds.
public class BattlesController : MonoBehaviour
{
	// The level last played; a battles restart plays it again.
	public static int lastLevelNumber;

	// The opponent of each level (a level past the last uses the last), placed at each point.
	public Enemy[] levelEnemyPrefabs;
	public Transform[] enemyPoints;
	public float battleTimeInSeconds = 120f;
	public AudioClip lostClip;
	public AudioClip outOfTimeClip;

	float timeLeft;
	bool isRunning;
	AudioSource source;

	void Awake()
	{
		source = gameObject.AddComponent<AudioSource>();
	}

	// The menu's battle start (MainPageUI) and Init both start the game, which places the player.
	void Start()
	{
		GameController.SharedController().onInitPlayer += OnInitPlayer;
	}

	void OnDestroy()
	{
		GameController gameController = GameController.SharedController();
		if (gameController)
		{
			gameController.onInitPlayer -= OnInitPlayer;
		}
	}

	public void Init(int levelNumber)
	{
		lastLevelNumber = levelNumber;
		Controller.isBattlesMode = true;
		GameController.SharedController().uiController.uIHandler.menuUI.PlayOfflineGame();
	}

	void OnInitPlayer(bool isOnlineGame)
	{
		if (isOnlineGame || !Controller.isBattlesMode)
		{
			return;
		}

		Enemy prefab = levelEnemyPrefabs[System.Math.Min(lastLevelNumber, levelEnemyPrefabs.Length - 1)];
		for (int i = 0; i < enemyPoints.Length; i++)
		{
			Enemy enemy = Instantiate(prefab, transform) as Enemy;
			enemy.transform.position = enemyPoints[i].position;
			enemy.isColliderTriggerEnemy = true;
			enemy.canColliderTriggerEnemyBeAttacked = true;
		}

		timeLeft = battleTimeInSeconds;
		isRunning = true;
		ShowTime();
	}

	// The clock stops when the game ends (a win) and while it is paused (scaled time).
	void Update()
	{
		if (!isRunning)
		{
			return;
		}
		if (GameController.SharedController().GameState == Constants.GameState.kGameStateEnded)
		{
			isRunning = false;
			return;
		}

		timeLeft = System.Math.Max(0f, timeLeft - Time.deltaTime);
		ShowTime();
		if (timeLeft == 0f)
		{
			GameController.SharedController().SliderEmpty();
		}
	}

	void ShowTime()
	{
		int seconds = (int)System.Math.Ceiling(timeLeft);
		GameController.SharedController().uiController.uIHandler.gameUI.timeText.text = (seconds / 60) + ":" + (seconds % 60).ToString("00");
	}

	public void GameOver()
	{
		isRunning = false;
	}

	public void PlayLostSound()
	{
		Play(lostClip);
	}

	public void PlayOutOfTimeSound()
	{
		Play(outOfTimeClip);
	}

	void Play(AudioClip clip)
	{
		source.clip = clip;
		source.volume = Controller.GetSFXValue();
		source.Play();
	}
}

using UnityEngine;

// Outlives scene loads and counts the first start, so the start-up reload happens only once.
public class Firstnum : MonoBehaviour
{
	static Firstnum instance;

	public int onetime;

	public static Firstnum Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GameObject("Firstnum").AddComponent<Firstnum>();
			}
			return instance;
		}
	}

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		if (instance != this)
		{
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
	}
}

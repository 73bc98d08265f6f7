/*
 * Keeps a static list of cross-promotion entries, each holding an app name and per-store ids,
 * parsed from MoreGames.plist in persistent storage. Init must run after Awake has registered the
 * persistent singleton. On a fresh install it copies the bundled plist and PNG icons out of
 * Resources, then parses the plist into the list that MoreGamesPage reads through Data.
 * DownloadData is the network path: it fetches a plist, overwrites the local file and parses it,
 * then waits for every icon before reporting success.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class MoreGamesData 
{
	public string appName;
	public string appleId;
	public string googlePlayPackageName;
	public string amazonPackageName;

	public MoreGamesData(string appName, string appleId, string googlePlayPackageName, string amazonPackageName) 
	{
		this.appName = appName;
		this.appleId = appleId;
		this.googlePlayPackageName = googlePlayPackageName;
		this.amazonPackageName = amazonPackageName;
	}
}

public class MoreGamesDownloader : MonoBehaviour
{
	/// <summary>
	/// Set by the first instance to wake; later duplicates destroy their own game object, so only
	/// that first object survives scene loads.
	/// </summary>
	private static MoreGamesDownloader sharedInstance;

	/// <summary>
	/// Replaced with a new list on every successful parse, so a reference taken earlier keeps the
	/// old entries.
	/// </summary>
	public static List<MoreGamesData> moreGamesData = new List<MoreGamesData>();
	public static List<MoreGamesData> Data 
	{
		 get 
		 {
		 	return moreGamesData;
		 }
	}

	private const string versionKey = "version";
    /// <summary>
    /// A PlayerPrefs key; a missing entry reads as 0, which together with no files on disk marks a
    /// first run.
    /// </summary>
    private const string localVersionKey = "more_games_local_version";

    void Awake()
    {
    	if (sharedInstance == null)
		{
			sharedInstance = this;
			DontDestroyOnLoad(sharedInstance.gameObject);
		}
		else if (sharedInstance != this)
		{
			Destroy(gameObject);
		}
    }

    void OnDestroy()
	{
		if (sharedInstance == this)
			Destroy(sharedInstance);
	}

    void OnApplicationPause(bool pause)
    {
    	if (pause) {
    		
    	}
    }

    private IEnumerator DownloadData(string downloadURL, Action<bool> Callback)
    {
		if (IsInternetAvailable())
		{
			WWW www = new WWW(downloadURL);

			// Polls once per frame until the request finishes.
			while (!www.isDone)
			{
				yield return null;
			}

			if (!string.IsNullOrEmpty(www.error))
			{
				print ("Error fetching more games data " + www.error);
				Callback(false);
				yield break;
			}

			// A request with no error but an empty body is still treated as a failure.
			if (www.bytes.Length <= 0)
			{
				print ("Looks like internet is down");
				Callback(false);
				yield break;
			}

            string fileName = "MoreGames.plist";
            string filePath = Application.persistentDataPath + "/" + fileName;

            if (System.IO.File.Exists(filePath))
            {
                System.IO.File.Delete(filePath);
            }

            System.IO.File.WriteAllBytes(filePath, www.bytes);

			// A successful parse leads on to the icon downloads, and only their completion reports
			// true. A failed parse reports false immediately.
			ReadDataFromPList(fileName, (bool success) => {
				if (success)
				{
					DownloadImages(Callback);
				}
				else
				{
					Callback(false);
				}
			});
		}
		else
		{
			Callback(false);
		}
    }

    private void ReadDataFromPList(string fileName, Action<bool> Callback)
	{
		string filePath = Application.persistentDataPath + "/" + fileName;
		Hashtable plistObject = new Hashtable();

		if (PListManager.ParsePListFile(filePath, ref plistObject))
		{
			// The plist root must hold a data array of dictionaries with name, appleId,
			// googlePackageName and amazonPackageName string entries.
			ArrayList data = (ArrayList)plistObject["data"];

			moreGamesData = new List<MoreGamesData>();

			foreach (System.Collections.Hashtable item in data)
			{
				string appName = (string)item["name"];
				string appleId = (string)item["appleId"];
				string googlePackageName = (string)item["googlePackageName"];
				string amazonPackageName = (string)item["amazonPackageName"];

				MoreGamesData data2 = new MoreGamesData(appName, appleId, googlePackageName, amazonPackageName);
				moreGamesData.Add(data2);
			}

			Callback(true);
		}
		else
		{
			Callback(false);
		}
	}

    private void DownloadImages(Action<bool> Callback)
    {
    	// Each image callback bumps the counter, and the last one reports success. With no entries
    	// the loop never runs, and Callback is not called.
    	int downloadedCount = 0;
    	int totalCount = moreGamesData.Count;

    	for (int i = 0;i < moreGamesData.Count;i++)
    	{
    		DownloadImage(moreGamesData[i].appName, () => {
    			downloadedCount++;
    			if (downloadedCount == totalCount)
    			{
    				Callback(true);
    			}
    		});
    	}
    }

    private void DownloadImage(string fileName, Action Callback)
    {
    }

    private IEnumerator DownloadImageFromURL(string url, string fileName, Action Callback)
    {
    	WWW www = new WWW(url);

		yield return www;		

		// A failed download skips the write, but the callback below still fires, so the counter in
		// DownloadImages advances either way.
		if (www.isDone && string.IsNullOrEmpty(www.error) && www.bytes != null)
		{
			string directoryPath = Application.persistentDataPath + "/" + "MoreGames" + "/";
			// Icons are stored as MoreGames/<name>.png. The directory must already exist, as
			// created by CheckForInitialSetup.
			string fileFullName = directoryPath + fileName + ".png";
            if (System.IO.File.Exists(fileFullName))
            {
                System.IO.File.Delete(fileFullName);
            }
            System.IO.File.WriteAllBytes(fileFullName, www.bytes);
		}
		Callback();
    }

    private static void CheckForInitialSetup()
    {
    	int localVersion = PlayerPrefs.GetInt(localVersionKey, 0);
        string filePath = Application.persistentDataPath + "/" + "MoreGames.plist";
		string directoryPath = Application.persistentDataPath + "/" + "MoreGames" + "/";

		// All three conditions must hold: no stored version, no plist and no icon folder.
		// Otherwise the existing files are parsed as they are.
		if (localVersion == 0 && !System.IO.File.Exists(filePath) && !System.IO.Directory.Exists(directoryPath))
		{
			TextAsset plist = Resources.Load("MoreGames", typeof(TextAsset)) as TextAsset;
            System.IO.File.WriteAllBytes(filePath, plist.bytes);
			System.IO.Directory.CreateDirectory(directoryPath);

            Texture2D[] words = Resources.LoadAll("MoreGames", typeof(Texture2D)).Cast<Texture2D>().ToArray();
        	for (int i = 0;i < words.Length;i++)
        	{
				System.IO.File.WriteAllBytes(directoryPath + words[i].name + ".png", words[i].EncodeToPNG());
        	}
		}

		// Needs sharedInstance to be set, so Init must run after Awake; the parse result is
		// ignored.
		sharedInstance.ReadDataFromPList("MoreGames.plist", (bool success) => {});
    }

    private static bool IsInternetAvailable()
    {
        // Reachability only reports whether a network route exists, not whether the server
        // answers.
        return Application.internetReachability == NetworkReachability.NotReachable ? false : true;
    }

    private static void DownloadMoreGamesData(Action<bool> Callback)
    {
    }

    public static void Init()
    {
    	CheckForInitialSetup();
    }
}

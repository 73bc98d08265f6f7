/*
 * The first time it is enabled, fills the more-games list with one AppButton per entry in
 * MoreGamesDownloader.Data. On later enables the children are already present, so nothing is
 * added.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoreGamesPage : MonoBehaviour 
{
	public AppButton appButtonPrefab;
	public Transform buttonsParent;
	
	void OnEnable () 
	{
		if (buttonsParent.childCount == 0) 
		{
			List<MoreGamesData> games = MoreGamesDownloader.Data;
			for (int i = 0;i < games.Count;i++) 
			{	
				MoreGamesData data = games[i];
				AppButton button = Instantiate(appButtonPrefab);
				button.Init(data.appName, data.appleId, data.googlePlayPackageName, data.amazonPackageName);
				button.transform.SetParent(buttonsParent);
				// SetParent keeps world placement by default, so local scale and depth are reset
				// to sit flat under the new parent.
				button.transform.localScale = Vector3.one;
				button.transform.localPosition = new Vector3(button.transform.localPosition.x, button.transform.localPosition.y, 0.0f);
			}
		}
	}
}

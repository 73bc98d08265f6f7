using System.Collections.Generic;
using UnityEngine;

// This class process the offline boss battle and tribes battle modes.
//
// Primary bosses need to be placed when the 'offline bosses' mode starts.
// When a player kills all the primary bosses there he will have to kill the tribes enemies.
// Finally, offline giant bosses will be placed when a player will kill all the tribes enemies.
// Also, when players kills something there should be an effect in the map.
// All these require a giant amount of code in the 'Controller' class.
// This is an attempt to remove all this code from 'Controller' and do the all the stuff in this class instead.
public class BossAndClanController : MonoBehaviour {
	
	// Array with data is used for placing normal (primary) bosses in the offline mode
	public BossEnemyData[] normalBossesData;

	// Array with data is used for placing enemy clans after a player kills normal (primary) bosses in the offline mode
	public BossEnemyData[] clanBossesData;

	// Array with data is used for placing super bosses after a player kills enemy clans in the offline mode
	public BossEnemyData[] superBossesData;

	// Array with data about enemy friends who will be following after a player
	public MyClanData[] myClanData;

	// Array with data of water enemies placing in a lake
	public WaterEnemyData[] waterEnemiesData;

	// A prefab of a friendly enemy that will follow after a player
	public FamilyMember familyMemberPrefab;

	// Parent object for all the spawn points
	public Transform spawnPointsParent;

	// Spawn points for water enemies
	public Transform[] waterPoints;

	// Vector is added to the placement position of a friendly enemy that will follow after a player
	public Vector3 familyMemberPosOffset;

	// List with types of normal (primary) bosses in the offline mode
	List<BossType> bossTypes = new List<BossType>();

	// List with types of super bosses in the offline mode
	List<BossType> superBossTypes = new List<BossType>();

	// List with types of enemy clans in the offline mode
	List<BossType> enemyClanTypes = new List<BossType>();

	/// <summary>
	/// PlaceFamilyMembers leaves the referenced prefab inactive, and this undoes that.
	/// </summary>
	void OnDestroy()
	{
		// Enable family member prefab, so it could be placed again
		familyMemberPrefab.gameObject.SetActive(true);
	}
	
	// Check if all the bosses from 'bosses' list are killed
	bool CheckIfKilled(List<BossType> bosses, bool isSuper)
	{
		// An empty list returns true, so a stage with no data counts as cleared.
		bool isAllKilled = true;

		// Go through the list
		for (int i = 0; i < bosses.Count; i++)
		{
			// The loop stops at the first boss that is still alive.
			isAllKilled = isAllKilled && OfflineBossItem.IsBossKilled(bosses[i], isSuper);

			// Flag is false, so we can end the loop now
			if (!isAllKilled)
			{
				break;
			}
		}

		return isAllKilled;
	}

	// Check if all the normal (primary) bosses in the offline mode are killed
	bool AreAllNormalBossesKilled()
	{
		return CheckIfKilled(bossTypes, false);
	}

	// Check if all the super bosses in the offline mode are killed
	bool AreAllSuperBossesKilled()
	{
		return CheckIfKilled(superBossTypes, true);
	}

	// Check if all the enemy clans in the offline mode are killed
	bool AreAllEnemyClansKilled()
	{
		return CheckIfKilled(enemyClanTypes, false);
	}

	// Secondary helpers are placed near bosses in a certain direction
	// This method returns directions where a secondary helper can be placed
	Vector3[] GetPlacementDirections()
	{
		// There can be up to 6 helpers. Initialize directions for each helper
		return new Vector3[]
		{
			new Vector3(0.2f, 0, -1),
			new Vector3(-0.2f, 0, -1),
			new Vector3(0.4f, 0, -1),
			new Vector3(-0.4f, 0, -1),
			new Vector3(0.6f, 0, -1),
			new Vector3(-0.6f, 0, -1)
		};
	}

	// Bosses and helpers are placed inside a spawn point
	// Also, the distance between boss and helpers is multiplied by a certain value ('GetAddValue') to make the placement look better
	float GetAddValue()
	{
		// Integer Random.Range excludes the upper bound, so the result is 15 to 19.
		float value = 10; // Initial value
		
		return value + Random.Range(5, 15);
	}

	// Place one enemy at the 'pos' position
	Enemy PlaceEnemy(Enemy enemyPrefab, Vector3 pos)
	{
		// Scale is copied from the prefab before reparenting, and reparenting keeps world values.
		Enemy enemy = Instantiate(enemyPrefab, transform.parent) as Enemy;
		enemy.transform.localScale = enemyPrefab.transform.localScale;
		
		// Every enemy starts at height 200, whatever y was passed in.
		pos.y = 200;
		enemy.transform.position = pos;
		enemy.isColliderTriggerEnemy = true;
		enemy.canColliderTriggerEnemyBeAttacked = true;
		enemy.transform.parent = transform;
		
		// Return the enemy that is instantiated
		return enemy;
	}

	// Action for 'OnKilledGiant' event
	void GiantBossKill_OnKilledGiant(GiantBossKill bossKill)
	{
		// Unsubscribe from 'OnKilledGiant' event
		bossKill.OnKilledGiant -= GiantBossKill_OnKilledGiant;

		// Every kill is checked against the stages in order. The Contains and isSuper checks mean
		// only a kill from the stage just cleared places the next wave. The handler is removed
		// above, so each boss reports only once.
		if (AreAllNormalBossesKilled() && bossTypes.Contains(bossKill.bossType) && !bossKill.isSuper) // Place bosses of a clan after a player kills all normal (primary) bosses
		{
			GameController.SharedController().ShowAchNotification("杀了所有的对手\n准备好对付部族敌人了吗", 10);

			// Place clan bosses
			PlaceEnemies(clanBossesData, false);
		}
		else if (AreAllEnemyClansKilled() && enemyClanTypes.Contains(bossKill.bossType) && !bossKill.isSuper) // Place super bosses after a player kills all enemy clans
		{
			GameController.SharedController().ShowAchNotification("杀死了所有的部族敌人\nGet准备好迎接超级老板了吗", 10);

			// Place super bosses
			PlaceEnemies(superBossesData, true);
		}
		else if (AreAllSuperBossesKilled() && superBossTypes.Contains(bossKill.bossType) && bossKill.isSuper) // All super bosses are killed
		{
			GameController.SharedController().ShowAchNotification("杀了所有的超级老板！", 10);
		}
	}

	// Places primary + secondary bosses
	// These enemies should be killed to proceed
	void PlaceEnemies(BossEnemyData[] bossEnemiesData, bool isSuper)
	{
		// Go through the enemies data
		for (int i = 0; i < bossEnemiesData.Length; i++)
		{
			// Get placement directions
			Vector3[] dirs = GetPlacementDirections();
			
			// Data index i also selects spawn point child i, so spawnPointsParent needs at least
			// as many children as the longest data array.
			BossEnemyData data = bossEnemiesData[i];
			// Direction 0 is for the boss and helpers use 1 onward, so maxHelpers must be at most
			// 5 to fit the 6 directions.
			int dirIndex = 0;
			
			// Check if boss of this type is killed
			if (!OfflineBossItem.IsBossKilled(data.bossType, isSuper))
			{
				// Boss should still be placed
				Vector3 pos = spawnPointsParent.GetChild(i).transform.TransformPoint(dirs[dirIndex] * GetAddValue());
				
				// Place enemy boss
				Enemy bossEnemy = PlaceEnemy(data.mainBossPrefab, pos);

				// Add 'GiantBossKill' component to the boss object to detect when he will be killed
				GiantBossKill bossKill = bossEnemy.gameObject.AddComponent<GiantBossKill>();
				bossKill.bossType = data.bossType;
				bossKill.isSuper = isSuper;
				// Initialize
				bossKill.Init();

				// Subscribe to 'OnKilledGiant' event
				bossKill.OnKilledGiant += GiantBossKill_OnKilledGiant;
				
				// Secondary helper index in the directions array
				dirIndex++;
				
				// Place helpers
				for (int helpersCount = 0; helpersCount < data.maxHelpers; helpersCount++)
				{
					// Position to place
					pos = spawnPointsParent.GetChild(i).transform.TransformPoint(dirs[dirIndex] * GetAddValue());
					
					// Place enemy
					Enemy enemySecondary = PlaceEnemy(data.helperPrefab, pos);

					// Move to the next enemy
					dirIndex++;
				}
			}
		}
	}

	// Places enemy family members in the battlefield
	// These family members are friendly for the player
	void PlaceFamilyMembers(Transform playerTransform)
	{
		// Deactivate the prefab so new instances start inactive
		familyMemberPrefab.gameObject.SetActive(false);
		
		// Go through the array with data about family members to place
		for (int i = 0; i < myClanData.Length; i++)
		{
			// Take data
			MyClanData data = myClanData[i];
			
			// Family member will be placed at the position of spawn point with an offset
			Vector3 pos = spawnPointsParent.GetChild(i).transform.position + familyMemberPosOffset;

			// Check if a family member should be placed near a player
			if (data.shouldBeNear)
			{
				// Family member should be placed near a player
				// Set position near a player
				pos = playerTransform.TransformPoint(new Vector3(Random.Range(25, 50), 0, -Random.Range(50, 75)));
			}
			
			// Set high y-coordinate. Later I will raycast to set the position on a terrain
			pos.y = 1000;

			// Place new instance of a family member
			FamilyMember familyMember = Instantiate(familyMemberPrefab, transform) as FamilyMember;
			familyMember.transform.localScale = familyMemberPrefab.transform.localScale;
			// Members marked shouldBeNear spawn 25 to 49 units right of the player and 50 to 74
			// behind. The raycast below drops the member from height 1000 to the first collider
			// hit. If nothing is hit, it stays at 1000.
			familyMember.transform.position = pos;
			
			// Set family number of this family member
			familyMember.familyNumber = data.familyNumber;
			
			// Set material for character object
			familyMember.meshRenderers[0].material = new Material(data.skinMat);
			familyMember.meshRenderers[0].materials[0].mainTexture = data.skinMat.mainTexture;
			
			// Activated only after position and family number are set, because the copy starts
			// inactive like the prefab.
			familyMember.gameObject.SetActive(true);
			
			// Raycast
			RaycastHit hit;
			
			// Raycast vertically from the y-coordinate we previously set
			if (Physics.Raycast(pos, Vector3.down, out hit))
			{
				// Hit is found
				// Set position from raycast
				familyMember.transform.position = hit.point;
			}
		}
	}

	// Place water bosses in the lake
	void PlaceWaterBosses()
	{
		// Go through the array with spawn points where water enemies should be placed
		for (int i = 0; i < waterPoints.Length; i++)
		{
			// Get spawn point
			Transform point = waterPoints[i];
			
			// Get water enemy data
			WaterEnemyData waterEnemyData = GetRandomWaterEnemyData();
			
			// Possible directions to place enemy
			Vector3[] dirs = new Vector3[]
			{
				new Vector3(-20, 0, 0),
				new Vector3(20, 0, 0),
				new Vector3(-20, 0, 20),
				new Vector3(20, 0, 20),
				new Vector3(-20, 0, -20),
				new Vector3(20, 0, -20)
			};
			
			// Place enemies
			for (int k = 0; k < waterEnemyData.maxCount; k++)
			{
				// Take enemy prefab
				Enemy enemyPrefab = waterEnemyData.enemyPrefab;
				
				// Position
				Vector3 pos = point.position + dirs[k];
				
				// Place enemy
				Enemy enemy = PlaceEnemy(enemyPrefab, pos);
				
				// maxCount must be at most 6, the number of directions. The suffix is 1-based
				// point and enemy, e.g. the third enemy at the second point gets "2_3".
				enemy.name += (i + 1) + "_" + (k + 1);
			}
		}
	}

	// Returns random 'WaterEnemyData'
	WaterEnemyData GetRandomWaterEnemyData()
	{
		// Random index from 0 to the max in the array
		int index = Random.Range(0, waterEnemiesData.Length);

		// waterEnemiesData needs at least one entry whenever waterPoints is non-empty.
		return waterEnemiesData[index];
	}

	// BossAndClanController Initialize
	// Called by "Controller.cs" after other stuff are initilized
	public void Init(Transform playerTransform)
	{
		// Normal boss types
		for (int i = 0; i < normalBossesData.Length; i++)
		{
			// These type lists must be filled before the stage checks below. On load only the
			// first uncleared stage is placed, and later stages come from kill events.
			bossTypes.Add(normalBossesData[i].bossType);
		}
		
		// Enemy clans boss types
		for (int i = 0; i < clanBossesData.Length; i++)
		{
			enemyClanTypes.Add(clanBossesData[i].bossType);
		}
		
		// Super boss types
		for (int i = 0; i < superBossesData.Length; i++)
		{
			superBossTypes.Add(superBossesData[i].bossType);
		}

		// Check if all normal (primary) bosses are killed
		if (!AreAllNormalBossesKilled())
		{
			// Place normal (primary) bosses
			PlaceEnemies(normalBossesData, false);
		}
		else if (!AreAllEnemyClansKilled()) // Check if all enemy clans are killed
		{
			// Place enemy clans
			PlaceEnemies(clanBossesData, false);
		}
		else if (!AreAllSuperBossesKilled()) // Check if all super bosses are killed
		{
			// Place super bosses
			PlaceEnemies(superBossesData, true);
		}

		// Place enemy family members
		PlaceFamilyMembers(playerTransform);

		// Place water bosses
		PlaceWaterBosses();
	}
}

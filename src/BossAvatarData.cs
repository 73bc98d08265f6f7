using UnityEngine;

// Enemy Boss Data
[System.Serializable]
public class BossAvatarData {

	// Boss name
	public string name;
	
	// Type of the boss
	public Constants.EnemyBossType type;
	
	// Icon to show a type of the boss
	public Sprite icon;

	// Avatar required for 'Mecanim' system
	public Avatar avatar;
}

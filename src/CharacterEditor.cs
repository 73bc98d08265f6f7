using UnityEngine;

// The character editor: the skin materials and tattoo textures a character can wear, by index.
public class CharacterEditor : MonoBehaviour
{
	public Material[] mats;
	public Texture[] tatooTextures;

	public void OpenMe()
	{
		gameObject.SetActive(true);
	}
}

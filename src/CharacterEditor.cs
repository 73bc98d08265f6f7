using UnityEngine;

// The character editor: the skin materials and tattoo textures a character can wear, by index.
// A choice is saved at once for character 0; the close goes back to the menu.
public class CharacterEditor : MonoBehaviour
{
	public Material[] mats;
	public Texture[] tatooTextures;

	public void OpenMe()
	{
		GameController.SharedController().ShowEditScreen();
		gameObject.SetActive(true);
	}

	public void OnSkinPressed(int index)
	{
		Controller.SetTextureIndex(0, index);
	}

	public void OnTatooPressed(int index)
	{
		Controller.SetTatooIndex(0, index);
	}

	public void OnClosePressed()
	{
		gameObject.SetActive(false);
		GameController.SharedController().HideEditScreen();
	}
}

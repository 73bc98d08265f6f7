using UnityEngine;
using UnityEngine.UI;

// UI item that will be placed near "BOOKS AND POTIONS" button
// These items are mini-images of books. Only one image should be visible at a time. 
public class BookUIItem : MonoBehaviour {

	// Type of the book
	public BookType type;

	// Show item or not depending on if the book is unlocked or not.
	void OnEnable()
	{
		// Check if book is unlocked
		bool unlocked = Controller.IsBookUnlocked(type);
		
		// Check it is appropriate
		GetComponent<Toggle>().isOn = unlocked;
	}
}

/*
 * A collectible gem that spins about its vertical axis every frame and, when Show is called,
 * appears with a minimap icon. PickUp disables its collider, announces the gem by colour, removes
 * the icon and tweens the spin speed down. If GameController has a cut-scene camera, it is aimed
 * at the gem for two seconds before DestroySelf hides it, unlocks the gem type through Controller
 * and destroys the object.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;

public class Gem : MonoBehaviour
{
	public GemType type;

	public GameObject miniMapGraphicPrefab;

	public Sprite miniMapIcon;

	private float speed = 20.0f;

	private Camera cutSceneCamera;

	private bl_MiniMapItem mapItem;

	void Update ()
	{
		transform.Rotate (Vector3.up * Time.deltaTime * speed);
	}

	/// <summary>
	/// Destroys the mini map item.
	/// </summary>
	private void DestroyMiniMapItem()
	{
		if (mapItem != null) {
			mapItem.DestroyItem (true);	
			GameObject.Destroy (mapItem);
		}
	}

	/// <summary>
	/// Creates a mini map item.
	/// </summary>
	private void CreateMiniMapItem()
	{
		if (miniMapGraphicPrefab != null && miniMapIcon != null) {
			mapItem = gameObject.AddComponent<bl_MiniMapItem>();
			mapItem.GraphicPrefab = miniMapGraphicPrefab;
			mapItem.Icon = miniMapIcon;
			mapItem.Size = 15.0f;
			mapItem.OffScreen = false;
			mapItem.isInteractable = false;
			mapItem.BorderOffScreen = 0.01f;
			mapItem.OffScreenSize = 10.0f;
			mapItem.m_Effect = ItemEffect.None;
		}
	}

	/// <summary>
	/// Destroys itself when event is over.
	/// </summary>
	void DestroySelf()
	{
		if (cutSceneCamera) {
			cutSceneCamera.gameObject.SetActive (false);
		}
		Controller.UnlockGem (type);
		Object.Destroy (gameObject);
	}

	/// <summary>
	/// Show the gem.
	/// </summary>
	public void Show()
	{
		gameObject.SetActive (true);
		CreateMiniMapItem ();
	}

	/// <summary>
	/// Pick Up when the player collides with it.
	/// </summary>
	public void PickUp()
	{
		GetComponent<Collider> ().enabled = false;
		// A type not listed in the switch leaves the colour part empty.
		string name = string.Empty;
		switch (type) {
		case GemType.kBlue:
			name = "蓝色";
			break;
		case GemType.kGreen:
			name = "绿色";
			break;
		case GemType.kRed:
			name = "红色";
			break;
		case GemType.kPink:
			name = "紫色";
			break;
		}
		name += " 宝石";
		GameController.SharedController().soundManager.PlayGemFoundSound();
		GameController.SharedController ().ShowAchNotification (name + " 收集!", 20);
		cutSceneCamera = GameController.SharedController ().cutSceneCamera;
		DestroyMiniMapItem ();

		// Speed jumps to twenty times its value, 400 from the default 20, then falls to 0 over
		// four seconds.
		DOTween.To (delegate(float x) {
			speed=x;
		}, speed * 20, 0, 4f);

		if (cutSceneCamera) {
			cutSceneCamera.gameObject.SetActive (true);
			// Places the camera one unit forward and one up in the gem's local space.
			cutSceneCamera.transform.position = transform.TransformPoint (Vector3.forward + new Vector3(0.0f, 1.0f, 0.0f));
			cutSceneCamera.transform.LookAt (transform);
			Invoke ("DestroySelf", 2f);
		} else {
			DestroySelf ();
		}
	}
}

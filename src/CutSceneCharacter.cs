using System;
using System.Collections;
using UnityEngine;

// One character of a cut scene: walks walkTime seconds, plays its animation, may start the shared
// interaction and tells when its action is complete.
public class CutSceneCharacter : MonoBehaviour
{
	public CutSceneType sceneType;
	public AnimType animType;
	public float walkTime;

	public Action<int, CutSceneCharacter> onActionComplete;
	public Action<CutSceneCharacter> onStartInteraction;
	public Action<CutSceneCharacter> onUpdateMessage;

	// Metres a second while walking.
	const float walkSpeed = 1f;

	Animator animator;

	// Stands idle until its turn.
	public void InitialSetup()
	{
		animator = GetComponent<Animator>();
		animator.SetTrigger(AnimType.kIdle.ToString());
	}

	// Its turn: plays its animation (the trigger named after animType) and walks forward for walkTime;
	// then starts the shared interaction and moves the captions on (when asked to), lets the animation
	// play out and reports done.
	public void Init(int index)
	{
		animator.SetTrigger(animType.ToString());
		StartCoroutine(Act(index));
	}

	IEnumerator Act(int index)
	{
		// A frame passes first: the animator enters the state, and the controller sets onUpdateMessage
		// after Init returns.
		yield return null;
		float length = animator.GetCurrentAnimatorStateInfo(0).length;
		float time = 0f;
		while (time < walkTime)
		{
			transform.Translate(Vector3.forward * walkSpeed * Time.deltaTime);
			time += Time.deltaTime;
			yield return null;
		}
		if (onStartInteraction != null)
		{
			onStartInteraction(this);
		}
		if (onUpdateMessage != null)
		{
			onUpdateMessage(this);
		}
		if (length > time)
		{
			yield return new WaitForSeconds(length - time);
		}
		if (onActionComplete != null)
		{
			onActionComplete(index, this);
		}
	}

	// The shared interaction: every character plays its animation together.
	public void Interact()
	{
		animator.SetTrigger(animType.ToString());
	}
}

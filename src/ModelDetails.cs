/*
 * Holds inspector-assigned references to a character model's animator, attachment transforms and
 * renderers, and has no behaviour of its own.
 */
using UnityEngine;

public class ModelDetails : MonoBehaviour 
{
	public Animator animator;
	public Transform throwHandTransform;
	public Transform faceTransform;
	public Transform pickupLocation;
	public Transform dropLocation;	
	public Transform effectHitTarget;

	public Renderer[] modelRenderer;
	public int tatooMatIndex;
}

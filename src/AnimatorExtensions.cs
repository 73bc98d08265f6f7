using UnityEngine;

// Animator.ContainsParam: true when the animator has a parameter of that name.
public static class AnimatorExtensions
{
	public static bool ContainsParam(this Animator animator, string paramName)
	{
		foreach (AnimatorControllerParameter param in animator.parameters)
		{
			if (param.name == paramName)
			{
				return true;
			}
		}
		return false;
	}
}

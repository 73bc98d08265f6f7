/*
 * Relays events raised on the animated model: each parameterless method invokes its matching
 * Action field when a handler is attached. PlayerActions subscribes to these fields before an
 * animation and, for most of them, unsubscribes inside the handler.
 */
using UnityEngine;

public class PlayerModel : MonoBehaviour {
	
  public System.Action onCompleteAttackComplete;
	public System.Action onThrow;
	public System.Action onJumpComplete;
	public System.Action onEatComplete;
	public System.Action onHowlComplete;
  public System.Action onDeathComplete;
  public System.Action onApplyFireEffect;

	void AttackComplete()
	{
		if (onCompleteAttackComplete != null)
		{
			onCompleteAttackComplete();
		}
	}

	void Throw()
	{
		if (onThrow != null)
		{
			onThrow();
		}
	}

	void JumpComplete()
	{
		if (onJumpComplete != null)
		{
			onJumpComplete();
		}
	}

	void EatComplete()
	{
		if (onEatComplete != null)
		{
			onEatComplete();
		}
	}

	void HowlComplete()
	{
		if (onHowlComplete != null)
		{
			onHowlComplete();
		}
	}

	void DeathComplete()
	{
		if (onDeathComplete != null)
		{
			onDeathComplete();
		}
	}

  /// <summary>
  /// Raises onApplyFireEffect, the event PlayerActions waits on to apply fire-breath damage.
  /// </summary>
  void FireBreathComplete()
  {
	  if (onApplyFireEffect != null)
	  {
		  onApplyFireEffect();
	  }
  }
}

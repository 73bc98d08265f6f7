/*
 * Awake creates the three sources, so it must run before any Play or ApplyVolume call. Each Play
 * stops its source, swaps in the new clip and then plays it. A new effect therefore cuts off an
 * effect still sounding on the shared source, while the music and drinking loops carry on. Volume
 * is read again at every play; ApplyVolume is what changes the volume of sounds already playing.
 */
using UnityEngine;

// Plays the game's sounds: short effects on one source, the background music and the drinking loop
// on their own. Volume is the saved SFX value, passed on to every source that listens.
public class SoundManager : MonoBehaviour
{
	public delegate void SoundDelegate(float volume);
	/// <summary>
	/// Raised by ApplyVolume with the new volume, so sources outside this object can follow the
	/// setting.
	/// </summary>
	public event SoundDelegate AdjustVolume;

	public AudioClip allClanBossesDefeatClip;
	public AudioClip battleStartClip;
	public AudioClip bookClip;
	public AudioClip bossDefeatClip;
	public AudioClip bossClip;
	public AudioClip buttonClickClip;
	public AudioClip callClip;
	public AudioClip clanBossDefeatClip;
	public AudioClip clanFoundClip;
	public AudioClip drinkClip;
	public AudioClip foodEatenClip;
	public AudioClip gameBackgroundClip;
	public AudioClip gameOverClip;
	public AudioClip gameWonClip;
	public AudioClip gemFoundClip;
	public AudioClip healthRechargeClip;
	public AudioClip healthRefillClip;
	public AudioClip invincibilityClip;
	public AudioClip levelUpClip;
	public AudioClip lowEnergyClip;
	public AudioClip multiplayerWonClip;
	public AudioClip multiplayerLostClip;
	public AudioClip multiplayerKillClip;
	public AudioClip nymphClip;
	public AudioClip otherMagicItemClip;
	public AudioClip potionClip;

	AudioSource effectsSource;
	AudioSource backgroundSource;
	AudioSource drinkSource;

	void Awake()
	{
		effectsSource = gameObject.AddComponent<AudioSource>();
		backgroundSource = gameObject.AddComponent<AudioSource>();
		// Looping, so the music repeats until a later Play replaces its clip.
		backgroundSource.loop = true;
		drinkSource = gameObject.AddComponent<AudioSource>();
		drinkSource.loop = true;
	}

	void Play(AudioSource source, AudioClip clip)
	{
		source.Stop();
		source.clip = clip;
		// Read at each play, so a changed setting reaches the next sound even without ApplyVolume.
		source.volume = Controller.GetSFXValue();
		source.Play();
	}

	void Play(AudioClip clip)
	{
		Play(effectsSource, clip);
	}

	/// <summary>
	/// Call this after the SFX setting changes; until then, sounds already playing keep their old
	/// volume.
	/// </summary>
	public void ApplyVolume()
	{
		float volume = Controller.GetSFXValue();
		effectsSource.volume = volume;
		backgroundSource.volume = volume;
		drinkSource.volume = volume;
		if (AdjustVolume != null)
		{
			AdjustVolume(volume);
		}
	}

	public void PlayGameBackgroundSound()
	{
		Play(backgroundSource, gameBackgroundClip);
	}

	public void PlayDrinkSound()
	{
		// Loops until StopDrinkSound; calling it again restarts the loop from its beginning.
		Play(drinkSource, drinkClip);
	}

	public void StopDrinkSound()
	{
		drinkSource.Stop();
	}

	public void PlayMultiplayerGameOverSound(bool won)
	{
		Play(won ? multiplayerWonClip : multiplayerLostClip);
	}

	/// <summary>
	/// Each one-line player here goes through Play(AudioClip) on the shared source. A sound that
	/// must not be cut off needs its own source, as the drinking loop has.
	/// </summary>
	public void PlayAllClanBossesDefeatSound() { Play(allClanBossesDefeatClip); }
	public void PlayBattleStartSound() { Play(battleStartClip); }
	public void PlayBookSound() { Play(bookClip); }
	public void PlayBossDefeatSound() { Play(bossDefeatClip); }
	public void PlayBossSound() { Play(bossClip); }
	public void PlayButtonClickSound() { Play(buttonClickClip); }
	public void PlayCallSound() { Play(callClip); }
	public void PlayClanBossDefeatSound() { Play(clanBossDefeatClip); }
	public void PlayClanFoundSound() { Play(clanFoundClip); }
	public void PlayFoodEatenSound() { Play(foodEatenClip); }
	public void PlayGameOverSound() { Play(gameOverClip); }
	public void PlayGameWonSound() { Play(gameWonClip); }
	public void PlayGemFoundSound() { Play(gemFoundClip); }
	public void PlayHealthRechargeSound() { Play(healthRechargeClip); }
	public void PlayHealthRefillSound() { Play(healthRefillClip); }
	public void PlayInvincibilitySound() { Play(invincibilityClip); }
	public void PlayLevelUpSound() { Play(levelUpClip); }
	public void PlayLowEnergySound() { Play(lowEnergyClip); }
	public void PlayMultiplayerKillSound() { Play(multiplayerKillClip); }
	public void PlayNymphSound() { Play(nymphClip); }
	public void PlayOtherMagicItemSound() { Play(otherMagicItemClip); }
	public void PlayPotionSound() { Play(potionClip); }
}

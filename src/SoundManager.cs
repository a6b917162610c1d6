using UnityEngine;
using System.Collections;


/// <summary>
/// Audio singleton kept across scenes, with one source for music and one for one-shot effects.
/// </summary>
public class SoundManager : MonoBehaviour {

	public static SoundManager instance;

	public AudioClip[] inGameMusic;
	public AudioClip tankExplosion;
	public AudioClip bonusPickUp;
	public AudioClip chestSound;
	public AudioClip buySound;
	public AudioClip upgradeSound;

	public AudioSource _music;
	public AudioSource _sound;

	private Coroutine musicCor;

	void Awake() {
		if (instance != null && instance != this) {
			Destroy(gameObject);
		} else {
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
	}

	// Smooth change current music
	public void ChangeMusic(AudioClip music)
	{
		// Stops a running fade so two coroutines never push the volume in opposite directions.
		if (musicCor != null) 
		{
			StopCoroutine(musicCor);
		}

		// A silent source starts at zero so the new track fades in from nothing.
		if (!_music.isPlaying) 
		{
			_music.volume = 0.0f;
		}
			
		musicCor = StartCoroutine(MusicChanger(music));
	}
		
	//Устанавливаем новый трек музыки и воспроизводим его
	private IEnumerator MusicChanger(AudioClip music)
	{
		if (_music.volume > 0.0f) {
			// Fades out at 0.02 per frame, so from full volume the fade takes 50 frames before the
			// clip is swapped.
			while (_music.volume > 0.0f)  
			{
				_music.volume -= 0.02f;
				yield return null;
			}
		}

		_music.clip = music;
		if (!_music.isPlaying) 
		{
			_music.Play();
		}

		// Fades back up to full volume in the same 0.02 steps; it can overshoot slightly past 1,
		// which Unity clamps.
		while (_music.volume < 1.0f)
		{
			_music.volume += 0.02f;
			yield return null;
		}
	}


	//Воспроизводим новый звуковой эффект
	public void PlaySound(AudioClip sound, float volume = 1.0f)
	{
		_sound.PlayOneShot(sound, volume);
	}


	// Change music volume smoothly
	public void ChangeMusicVolume(float volume) 
	{
		// Stops a running fade, as ChangeMusic does, so the two never push the volume apart.
		if (musicCor != null) 
		{
			StopCoroutine(musicCor);
		}
		musicCor = StartCoroutine(VolChanging(volume));
	}

	//Меняем громкость фоновой музыки
	private IEnumerator VolChanging(float targetVol)
	{
		// sign becomes the sign of current minus target: -1 when the volume must rise, 1 when it
		// must fall; equal volumes divide zero by zero and give NaN, which takes the falling branch
		// and exits at once.
		float sign = _music.volume;
		sign -= targetVol;
		sign /= Mathf.Abs(sign);

		if (sign < 0.0f) 
		{
			while (_music.volume < targetVol) 
			{
				_music.volume += 0.02f;
				yield return null;
			}
		} 
		else 
		{
			while (_music.volume > targetVol) 
			{
				_music.volume -= 0.02f;
				yield return null;
			}
		}
	}


	// Utilities methods

	// Set mute music
	public void MuteMusic(bool active)
	{
		_music.mute = active;
	}

	// Set mute sound
	public void MuteSound(bool active)
	{
		_sound.mute = active;
	}

}

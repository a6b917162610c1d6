/*
 * Keeps player settings in a singleton that survives scene loads and is backed by PlayerPrefs.
 * Awake keeps the first instance, loads every flag through Init and then initialises the Sound
 * object. Each setter writes its flag to PlayerPrefs at once. The music and sound setters also
 * tell Sound to update.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsManager : MonoBehaviour {

	public static SettingsManager instance = null;

	[SerializeField]
	private Sound _sound;

	private bool _isMusic;
	private bool _isSound;
	private bool _isLowGraphic;
	private bool _isControlMirror;
	private bool _isEveryplay;

	public static Sound Sound
	{
		// Reads through the static instance, so it throws until a SettingsManager has run Awake.
		get { return instance._sound; }
	}

	public bool isMusic
	{
		get { return  _isMusic; }
		set {
			_isMusic = value;
			PlayerPrefs.SetInt("music_enabled", _isMusic ? 1 : 0);

			_sound.UpdateMusic();

			DebugPrint();
		}
	}

	public bool isSound
	{
		set {
			_isSound = value;
			PlayerPrefs.SetInt("sound_enabled", _isSound ? 1 : 0);

			_sound.UpdateSound();

			DebugPrint();
		}
		get { return _isSound; }
	}

	public bool isLowGraphic
	{
		set {
			_isLowGraphic = value;
			PlayerPrefs.SetInt("isLowGraphic", _isLowGraphic ? 1 : 0);

			DebugPrint();
		}
		get { return _isLowGraphic; }
	}

	public bool isControlMirror
	{
		set
		{
			_isControlMirror = value;
			PlayerPrefs.SetInt("isControlMirror", _isControlMirror ? 1 : 0);

			DebugPrint();
		}
		get { return _isControlMirror; }
	}

	public bool isEveryplay
	{
		set
		{
			_isEveryplay = value;
			PlayerPrefs.SetInt("isEveryplay", _isEveryplay ? 1 : 0);

			DebugPrint();
		}
		get { return _isEveryplay; }
	}

	void Awake()
	{
		if (instance != null && instance != this) {
			Destroy(gameObject);
		} else {
			instance = this;
			DontDestroyOnLoad(gameObject);

			Init();

			_sound.Init();
		}
	}

	private void Init() 
	{
		// Music and sound default to on and count only a stored 1 as on. The other flags default
		// to off and count any positive value as on.
		_isMusic = PlayerPrefs.GetInt("music_enabled", 1) == 1;
		_isSound = PlayerPrefs.GetInt("sound_enabled", 1) == 1;
		_isLowGraphic = PlayerPrefs.GetInt("isLowGraphic", 0) > 0;
		_isControlMirror = PlayerPrefs.GetInt("isControlMirror", 0) > 0;
		_isEveryplay = PlayerPrefs.GetInt("isEveryplay", 0) > 0;

		DebugPrint();
	}

	private void DebugPrint()
	{
	}

}

using System;

/// <summary>
/// SettingsManager's sound part: applies its isMusic and isSound to the SoundManager.
/// </summary>
[Serializable]
public class Sound
{
    public void Init()
    {
        UpdateMusic();
        UpdateSound();
    }

    public void UpdateMusic()
    {
        if (SoundManager.instance)
        {
            SoundManager.instance.MuteMusic(!SettingsManager.instance.isMusic);
        }
    }

    public void UpdateSound()
    {
        if (SoundManager.instance)
        {
            SoundManager.instance.MuteSound(!SettingsManager.instance.isSound);
        }
    }
}

/*
 * Checks single components and small flows against the engine loop, each built with Make and then
 * advanced with Engine.Step, Run or RunUntil. They cover a timed splash load, BaseMainMenu
 * swapping tab scenes behind a fading overlay, settings saved to PlayerPrefs and applied to
 * SoundManager's sources, music fades, a skill cooldown, the garage model's spin and drag, a child
 * kept upright in world space, and a manager that stays single across a scene load.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

// Splash, the menu's tab scenes, settings and sound, the skill cooldown, the
// garage model's spin and the small level parts.
public class CoreTests : WorldTest
{
    [Fact]
    public void SplashLoadsMainSceneAfterThreeSeconds()
    {
        // Before 3 s the host scene is still active; after it the main scene is, and the splash
        // object is gone.
        Make<Splash>("Splash");
        Engine.Run(2.9f);
        Assert.Equal("Host", SceneManager.GetActiveScene().name);
        Engine.Run(0.2f);
        Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
        Assert.Null(Object.FindObjectOfType<Splash>());
    }

    [Fact]
    public void BaseMainMenuSwitchesTabScenesBehindTheFade()
    {
        // Each tab scene builds one marker object.
        foreach (string tab in new[] { "MainMenu", "Garage", "Shop", "Inventory" })
            Engine.RegisterScene(tab, () => new GameObject(tab + " content"));
        // Static flag, set before the menu starts; the test waits on it after each tab load.
        BaseMainMenu.isDoneLoading = true;
        BaseMainMenu menu = Make<BaseMainMenu>("Canvas", m => m.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(1920, 1080));

        Engine.Step();
        Assert.False(menu.settingsPanel.activeSelf);
        // A tab request made before the first load finishes is expected to be refused.
        Assert.False(menu.LoadScene("Garage"));
        Assert.True(Engine.RunUntil(() => BaseMainMenu.isDoneLoading, 2f));
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        // The active tab's button has normal alpha 0.3; the others have 0.
        Assert.Equal(0.3f, menu.mapImage.colors.normalColor.a);

        menu.OpenGarage();
        Engine.Run(0.3f);
        // After 0.3 s the overlay is fully opaque; when loading ends it is clear, the old tab is
        // unloaded and the 0.3 marker has moved to the garage button.
        Assert.Equal(1f, menu.fadeOverlay.canvasRenderer.GetAlpha());
        Assert.True(Engine.RunUntil(() => BaseMainMenu.isDoneLoading, 2f));
        Assert.Equal("Garage", SceneManager.GetActiveScene().name);
        Assert.False(SceneManager.GetSceneByName("MainMenu").IsValid());
        Assert.Equal(0f, menu.fadeOverlay.canvasRenderer.GetAlpha());
        Assert.Equal(0.3f, menu.garageImage.colors.normalColor.a);
        Assert.Equal(0f, menu.mapImage.colors.normalColor.a);

        menu.ClickBack();
        Engine.RunUntil(() => BaseMainMenu.isDoneLoading, 2f);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);

        menu.OpenInventory();
        Engine.RunUntil(() => BaseMainMenu.isDoneLoading, 2f);
        // Escape first closes an open settings panel and stays on the tab; a second Escape goes
        // back to the main tab, leaving two scenes loaded.
        menu.ClickSettings();
        Assert.True(menu.settingsPanel.activeSelf);
        Engine.PressKey(KeyCode.Escape);
        Engine.Step();
        Assert.False(menu.settingsPanel.activeSelf);
        Assert.Equal("Inventory", SceneManager.GetActiveScene().name);
        Engine.PressKey(KeyCode.Escape);
        Engine.Step();
        Engine.RunUntil(() => BaseMainMenu.isDoneLoading, 2f);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Equal(2, SceneManager.sceneCount);
        // Back from the main tab now returns to the inventory, the tab Escape left.
        menu.ClickBack();
        Engine.RunUntil(() => BaseMainMenu.isDoneLoading, 2f);
        Assert.Equal("Inventory", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void SettingsLoadSaveAndMuteTheSound()
    {
        // Sound is saved as off; the settings then read music on, sound off and low graphics off.
        PlayerPrefs.SetInt("sound_enabled", 0);
        SoundManager sound = Make<SoundManager>("SoundManager");
        // Its sound field is filled by name before it starts.
        SettingsManager settings = Make<SettingsManager>("Settings", m => Set(m, "_sound", new Sound()));

        Assert.True(settings.isMusic);
        Assert.False(settings.isSound);
        Assert.False(settings.isLowGraphic);
        Assert.False(sound._music.mute);
        Assert.True(sound._sound.mute);

        // Each setter mutes or unmutes the matching source at once and saves 1 or 0 under its key.
        settings.isMusic = false;
        settings.isSound = true;
        settings.isControlMirror = true;
        Assert.True(sound._music.mute);
        Assert.False(sound._sound.mute);
        Assert.Equal(0, PlayerPrefs.GetInt("music_enabled"));
        Assert.Equal(1, PlayerPrefs.GetInt("sound_enabled"));
        Assert.Equal(1, PlayerPrefs.GetInt("isControlMirror"));
    }

    [Fact]
    public void SoundManagerFadesMusicAndVolume()
    {
        SoundManager sound = Make<SoundManager>("SoundManager");
        AudioClip menuTrack = new AudioClip();
        AudioClip battleTrack = new AudioClip();

        // A new track plays at once and fades in to full volume within about 1 s.
        sound.ChangeMusic(menuTrack);
        Assert.Equal(menuTrack, sound._music.clip);
        Assert.True(sound._music.isPlaying);
        Engine.Run(1.1f);
        Assert.True(sound._music.volume >= 1f);

        // Switching tracks fades the old one down first, under 0.6 at 0.5 s, swaps the clip by 1.1
        // s, then fades the new one in.
        sound.ChangeMusic(battleTrack);
        Engine.Run(0.5f);
        Assert.Equal(menuTrack, sound._music.clip);
        Assert.True(sound._music.volume < 0.6f);
        Engine.Run(0.6f);
        Assert.Equal(battleTrack, sound._music.clip);
        Engine.Run(1.1f);
        Assert.True(sound._music.volume >= 1f);

        // Volume changes fade too, reaching about 0.5 within 1.1 s.
        sound.ChangeMusicVolume(0.5f);
        Engine.Run(1.1f);
        Assert.InRange(sound._music.volume, 0.48f, 0.5f);

        sound.MuteMusic(true);
        Assert.True(sound._music.mute);

        // A volume change while a new track fades in takes over from that fade.
        sound.ChangeMusic(menuTrack);
        Engine.Run(1f);
        sound.ChangeMusicVolume(0.2f);
        Engine.Run(1f);
        Assert.InRange(sound._music.volume, 0.18f, 0.2f);
    }

    [Fact]
    public void HeroSkillWaitsForItsCooldown()
    {
        BaseSkill skill = Make<BaseSkill>("Hero");
        skill.cooldown = 1f;
        // Activation is refused while the hero is dead, so the flag is set here and cleared at the
        // end.
        GameManager.isHeroAlive = true;
        Engine.Step();

        // The first activation starts a 1 s cooldown: not ready at 0.9 s, ready by 1.1 s, and a
        // second activation in between is refused.
        Assert.True(skill.Activate(Vector2.one));
        Assert.False(skill.isReady);
        Assert.False(skill.Activate(Vector2.one));
        Engine.Run(0.9f);
        Assert.False(skill.isReady);
        Engine.Run(0.2f);
        Assert.True(skill.isReady);

        skill.Activate(Vector2.one);
        // ResetCooldown makes the skill ready at once and cancels the pending ReadyToUse call.
        skill.ResetCooldown();
        Assert.True(skill.isReady);
        Assert.False(skill.IsInvoking("ReadyToUse"));

        GameManager.isHeroAlive = false;
        Assert.False(skill.Activate(Vector2.one));
    }

    [Fact]
    public void GarageModelSpinsStopsWhilePressedAndTurnsByDrag()
    {
        Rotate3DObject rotator = Make<Rotate3DObject>("Rotator", r => r.gameObject.AddComponent<EventTrigger>());
        EventTrigger trigger = rotator.GetComponent<EventTrigger>();
        Engine.Step();
        // Free spin is 20 degrees a second about local y.
        float start = rotator.rotateObject.localEulerAngles.y;
        Engine.Run(1f);
        Assert.Equal(start + 20f, rotator.rotateObject.localEulerAngles.y, 2);

        // A press stops the spin; a 5-unit drag to the right turns the model 5 degrees the other
        // way.
        trigger.OnPointerDown(new PointerEventData(null));
        Engine.Run(1f);
        Assert.Equal(start + 20f, rotator.rotateObject.localEulerAngles.y, 2);
        trigger.OnDrag(new PointerEventData(null) { delta = new Vector2(5f, 0f) });
        Assert.Equal(start + 15f, rotator.rotateObject.localEulerAngles.y, 2);

        // Release resumes the spin: 0.5 s adds 10 degrees, for 25 over the start.
        trigger.OnPointerUp(new PointerEventData(null));
        Engine.Run(0.5f);
        Assert.Equal(start + 25f, rotator.rotateObject.localEulerAngles.y, 2);
    }

    [Fact]
    public void NoRotatableKeepsWorldYawUnderTurningParent()
    {
        Transform turret = new GameObject("Turret").transform;
        NoRotatable bar = Make<NoRotatable>("HealthBar", null, turret);
        // For two parent yaws the child's world rotation stays at identity after each step.
        foreach (float yaw in new[] { 70f, 200f })
        {
            turret.rotation = Quaternion.Euler(0f, yaw, 0f);
            Engine.Step();
            Assert.True(Quaternion.Angle(bar.transform.rotation, Quaternion.identity) < 0.1f);
        }
    }

    [Fact]
    public void TankPartsManagerKeepsOneInstanceAcrossLoads()
    {
        // The first instance keeps its data; the level scene builds a second one when it loads.
        TankPartsManager first = Make<TankPartsManager>("Parts");
        first.partsHead = new[] { new TankPartInfo("Head") };
        Engine.RegisterScene("Level", () => Make<TankPartsManager>("Parts"));

        SceneManager.LoadScene("Level");
        Engine.Step();

        // After the load the first object is still the instance and the only one, with its parts
        // data intact.
        Assert.Same(first, TankPartsManager.instance);
        Assert.Single(Object.FindObjectsOfType<TankPartsManager>());
        Assert.Equal("Head", TankPartsManager.instance.partsHead[0].name);
    }
}

/*
 * Tests the menu flow: pressing named buttons loads scenes, reloading rebuilds the scene's
 * objects, the credits return to the menu on their own, and each scene's Music plays a clip named
 * after the scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests
{
    [Fact]
    public void MenuButtonsLoadTheirScenes()
    {
        Play.Open("MainMenu");
        // Each pair is a button and the scene it should load, pressed in turn from the scene the
        // previous press opened, ending back at MainMenu.
        var targets = new[]
        {
            ("GameModeSelection", "GameMode"), ("DefendBaseModeInstructions", "DefendBaseInst"), ("DefendBaseMode", "DefendBase"),
            ("SurvivalModeInstructions", "SurvivalInst"), ("SurvivalMode", "Survival"), ("CreditsScene", "Credits"), ("MainMenu", "MainMenu"),
        };
        foreach (var (button, scene) in targets)
        {
            Assert.Equal("", Program.Run("press " + button));
            Assert.Equal(scene, SceneManager.GetActiveScene().name);
        }

        GameObject before = GameObject.Find("Music");
        Program.Run("press ReloadCurrentScene");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        // The reload gives a new Music object rather than keeping the old one.
        Assert.NotSame(before, GameObject.Find("Music"));

        // A button the open scene lacks yields this message instead of an exception.
        Assert.Equal("no button Fire on this screen\n", Program.Run("press Fire"));
        Assert.StartsWith("scene MainMenu\n", Program.Show());
    }

    [Fact]
    public void CreditsGoBackToTheMenuAfterEightSecondsEvenWithTimeStopped()
    {
        Play.Open("GameMode");
        // With timeScale at 0, the credits still hand back to the menu between 7.9 s and 8.1 s.
        Time.timeScale = 0f;
        Program.Run("press CreditsScene");
        Play.Wait(7.9f);
        Assert.Equal("Credits", SceneManager.GetActiveScene().name);
        Play.Wait(0.2f);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void EachSceneMusicPlaysItsOwnClip()
    {
        foreach (string scene in new[] { "MainMenu", "GameMode", "DefendBaseInst", "DefendBase", "SurvivalInst", "Survival", "Credits" })
        {
            Play.Open(scene);
            Assert.Equal(scene + "Music", Play.Get<AudioSource>("Music").played.name);
        }
    }
}

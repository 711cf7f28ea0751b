/*
 * Drives the Home and Splash scenes by text commands and checks the outcome. Each test starts a
 * scene with Runner.Start. It then sends "click" and "wait" commands through Run and reads object
 * state back from the "dump" text or from PlayerLoop.ActiveScene.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SceneFlowTests : HostRun
{
    [Fact]
    public void SplashFadesItsTextsInTurnAndLoadsTheGameAfterItsTimeline()
    {
        Runner.Start("Splash", 1);
        Assert.Contains("text0 alpha 0", Run("dump"));
        // The waits add up, so the checks fall at 3, 11.5, 21 and 22 seconds into the splash.
        Run("wait 3");
        Assert.Contains("text0 alpha 1", Run("dump"));
        Run("wait 8.5");
        Assert.Contains("text1 alpha 1", Run("dump"));
        // At 21 seconds the scene is still Splash, and by 22 it is Game, so the load happens
        // between the two.
        Run("wait 9.5");
        Assert.Equal("Splash", PlayerLoop.ActiveScene);
        Run("wait 1");
        Assert.Equal("Game", PlayerLoop.ActiveScene);
    }

    [Fact]
    public void KeywordsAndCreditsOpenTheirPanelsAndBackClosesThem()
    {
        Runner.Start("Home", 1);
        Run("click keywordsButton");
        Assert.Contains("keywordsScreen", Run("dump"));
        // Run takes several commands and runs them in order.
        Run("click backFromKeywordsButton", "click creditsButton");
        var dump = Run("dump");
        Assert.Contains("creditsScreen", dump);
        // Back closed the keywords panel before credits opened, so only the credits panel is left.
        Assert.DoesNotContain("keywordsScreen", dump);
        Run("click backFromCreditsButton");
        Assert.DoesNotContain("creditsScreen", Run("dump"));
    }

    [Fact]
    public void HowToPagesThroughFiveSlidesAndClosesAtBothEnds()
    {
        Runner.Start("Home", 1);
        Run("click howToButton");
        Assert.Contains("tutorial sprite howTo0", Run("dump"));
        // Back on the first slide closes the tutorial rather than paging backwards.
        Run("click backHowTow");
        Assert.DoesNotContain("tutorialContainer", Run("dump"));
        // Four nexts from slide 0 reach howTo4, the last of the five slides.
        Run("click howToButton", "click nextHowTo", "click nextHowTo", "click nextHowTo", "click nextHowTo");
        Assert.Contains("tutorial sprite howTo4", Run("dump"));
        Run("click backHowTow");
        Assert.Contains("tutorial sprite howTo3", Run("dump"));
        // Next moves from slide 3 to 4, and next on the last slide closes the container.
        Run("click nextHowTo", "click nextHowTo");
        Assert.DoesNotContain("tutorialContainer", Run("dump"));
        // Reopening starts again at slide 0, not where the last visit stopped.
        Run("click howToButton");
        Assert.Contains("tutorial sprite howTo0", Run("dump"));
    }

    [Fact]
    public void MuteSilencesTheMusicAndUnmuteRestoresItsVolume()
    {
        Runner.Start("Home", 1);
        Run("click muteMusicButton");
        var dump = Run("dump");
        // Carriage returns are removed so the newline-anchored match works with either line
        // ending, and the newline stops "volume 0" from matching "volume 0.5".
        Assert.Contains("volume 0\n", dump.Replace("\r", ""));
        Assert.Contains("muteMusicIcon sprite musicOff", dump);
        Run("click muteMusicButton");
        dump = Run("dump");
        Assert.Contains("Music audio", dump);
        Assert.Contains("playing volume 0.5", dump);
        Assert.Contains("muteMusicIcon sprite musicOn", dump);
    }

    [Fact]
    public void TutorialResetIsOfferedOnlyWhenTheTutorialWasSeenAndStartsItAgain()
    {
        Runner.Start("Home", 1);
        // Before the tutorial has been seen, the reset button is inactive and the click returns
        // this message.
        Assert.Equal("no active button named tutorialResetButton", Run("click tutorialResetButton"));
        SkipTutorial();
        Runner.Start("Home", 1);
        Run("click tutorialResetButton");
        // The wait gives the scene change a frame to happen.
        Run("wait 0.1");
        Assert.Equal("Game", PlayerLoop.ActiveScene);
        Assert.Contains("PR_Tutorial", Run("dump"));
    }

    [Fact]
    public void PlayLoadsTheMatchAndTheMusicPlaysOnAcrossTheChange()
    {
        Runner.Start("Home", 1);
        var music = GameObject.Find("Music");
        var track = music.GetComponent<AudioSource>().clip;
        Run("click playButton", "wait 0.1");
        Assert.Equal("Game", PlayerLoop.ActiveScene);
        // The Music object survives the change as a single instance that keeps playing, but it
        // switches to a different clip.
        Assert.Single(PlayerLoop.Walk(), g => g.name == "Music");
        Assert.True(GameObject.Find("Music") == music);
        Assert.True(music.GetComponent<AudioSource>().isPlaying);
        Assert.NotSame(track, music.GetComponent<AudioSource>().clip);
    }
}

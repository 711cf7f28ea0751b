/*
 * Runs the home menu. Start connects every button to a handler, so a click shows or hides a panel,
 * pages the how-to slides, toggles music or loads the Game scene. The credits and keywords panels
 * share one back handler that hides both. A tutorial.txt file in persistent storage decides
 * whether the tutorial reset button exists.
 */
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Home : MonoBehaviour
{
    public Button playButton;
    public Button keywordsButton;
    public Button howToButton;
    public Button creditsButton;
    public Button tutorialResetButton;

    public GameObject creditsScreen;
    public Button backFromCreditsButton;

    public GameObject keywordsScreen;
    public Button backFromKeywordsButton;

    [Header("HowTo")]
    public Button nextHowTo;
    public Button backHowTow;
    public Sprite[] tutorialScreens;
    public GameObject tutorialContainer;
    public Image tutorial;
    public int howToIndex = 0;


    public Button muteMusicButton;
    public Image muteMusicIcon;
    public Sprite musicOn;
    public Sprite musicOff;
    public Music music;

    private void Start()
    {
        playButton.onClick.AddListener(Play);
        keywordsButton.onClick.AddListener(KeyWords);
        creditsButton.onClick.AddListener(Credits);
        howToButton.onClick.AddListener(HowTo);
        backFromCreditsButton.onClick.AddListener(BackToHome);
        backFromKeywordsButton.onClick.AddListener(BackToHome);
        nextHowTo.onClick.AddListener(HowToNext);
        backHowTow.onClick.AddListener(HowToBack);
        muteMusicButton.onClick.AddListener(MuteUnmuteMusic);

        // Needs a live object named Music with a Music component, which the Music singleton keeps
        // alive across scenes.
        music = GameObject.Find("Music").GetComponent<Music>();

        // With no tutorial.txt there is nothing to reset, so the button is removed.
        if (!File.Exists(Path.Combine(Application.persistentDataPath, "tutorial.txt")))
        {
            Destroy(tutorialResetButton.gameObject);
        }
        else
        {
            tutorialResetButton.onClick.AddListener(ClearTutorial);
        }
        
    }

    private void ClearTutorial()
    {
        File.Delete(Path.Combine(Application.persistentDataPath, "tutorial.txt"));
        // Blocks a second click during the scene load, after the file is already gone.
        tutorialResetButton.interactable = false;
        Play();
    }

    public void Play()
    {
        Debug.Log("Play!");
        SceneManager.LoadScene("Game");
    }
    public void Credits()
    {
        creditsScreen.SetActive(true); 
    }
    public void KeyWords()
    {
        keywordsScreen.SetActive(true);
    }
    public void BackToHome()
    {
        creditsScreen.SetActive(false);
        keywordsScreen.SetActive(false);
    }
    public void HowTo()
    {
        tutorialContainer.SetActive(true);
        // Shows the slide at the stored index, so reopening resumes where paging left off.
        tutorial.sprite = tutorialScreens[howToIndex];
    }
    public void HowToNext()
    {
        // Index 4 is taken as the last slide, so tutorialScreens needs at least five sprites;
        // paging forward from it closes the viewer and rewinds to slide 0.
        if (howToIndex == 4)
        {
            howToIndex = 0;
            tutorialContainer.SetActive(false);
        }
        else
        {
            howToIndex++;
            tutorial.sprite = tutorialScreens[howToIndex];
        }
        
    }
    public void HowToBack()
    {
        // Paging back from the first slide closes the viewer.
        if (howToIndex == 0)
        {
            howToIndex = 0;
            tutorialContainer.SetActive(false);
        }
        else
        {
            howToIndex--;
            tutorial.sprite = tutorialScreens[howToIndex];
        }
        
    }

    public void MuteUnmuteMusic()
    {
        music.MuteUnmute();
        // Reads the state after the toggle, so the icon shows the new state.
        if (music.isMuted)
        {
            muteMusicIcon.sprite = musicOff;
        }
        else
        {
            muteMusicIcon.sprite = musicOn;
        }
    }
}

/*
 * Hooks the two end-screen buttons in Start: rematch loads the Game scene and main menu loads
 * Home, each replacing the current scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class EndScreen : MonoBehaviour
{
    public Button rematchButton;
    public Button mainMenuButton;

    private void Start()
    {
        rematchButton.onClick.AddListener(Rematch);
        mainMenuButton.onClick.AddListener(MainMenu);

    }
    public void MainMenu()
    {
        SceneManager.LoadScene("Home");
    }

    public void Rematch()
    {
        SceneManager.LoadScene("Game");
    }
}

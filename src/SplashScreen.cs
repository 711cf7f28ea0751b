/*
 * Plays a timed intro. Both texts and the splash start invisible, then a coroutine fades them in
 * turn, starts the next music track and loads the Game scene. LeanTween fades do not block, so
 * each wait also covers the fade before it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashScreen : MonoBehaviour
{
    public CanvasGroup text0;
    public CanvasGroup text1;
    public CanvasGroup splash;
    public Texture2D cursor;
    public Music music;

    private void Start()
    {
        // A duration of 0 sets the alpha at once.
        LeanTween.alphaCanvas(text0, 0, 0);
        LeanTween.alphaCanvas(text1, 0, 0);
        LeanTween.alphaCanvas(splash, 0, 0);
        // The hotspot is the cursor texture's top-left corner.
        Cursor.SetCursor(cursor, Vector3.zero, CursorMode.ForceSoftware);

        StartCoroutine(Splash());
    }
    /// <summary>
    /// Timeline in seconds: text0 fades in at 0.5 and out at 6.5, text1 fades in at 9, music starts
    /// at 11, text1 fades out at 13, the splash appears at 16.4 and Game loads at 21.4.
    /// </summary>
    public IEnumerator Splash()
    {
        yield return new WaitForSeconds(0.5f);
        LeanTween.alphaCanvas(text0, 1, 2);

        yield return new WaitForSeconds(6);
        LeanTween.alphaCanvas(text0, 0, 2);

        yield return new WaitForSeconds(2.5f);

        LeanTween.alphaCanvas(text1, 1, 2);
        yield return new WaitForSeconds(2);
        music.MusicaMaestro();
        yield return new WaitForSeconds(2f);
        LeanTween.alphaCanvas(text1, 0, 2);

        yield return new WaitForSeconds(3.4f);
        
        LeanTween.alphaCanvas(splash, 1, 0);

        yield return new WaitForSeconds(5);
        SceneManager.LoadScene("Game");
    }
    /// <summary>
    /// Same sequence on a shifted timeline: music at 10, text1 fades out at 13, the splash appears
    /// at 15.5 and Game loads at 20.5.
    /// </summary>
    public IEnumerator SplashWithExtraJuju()
    {
        yield return new WaitForSeconds(0.5f);
        LeanTween.alphaCanvas(text0, 1, 2);

        yield return new WaitForSeconds(6);
        LeanTween.alphaCanvas(text0, 0, 2);

        yield return new WaitForSeconds(2.5f);

        LeanTween.alphaCanvas(text1, 1, 2);
        yield return new WaitForSeconds(1);
        music.MusicaMaestro();
        yield return new WaitForSeconds(3);
        LeanTween.alphaCanvas(text1, 0, 2);
        
        yield return new WaitForSeconds(2.5f);
        LeanTween.alphaCanvas(splash, 1, 0);

        yield return new WaitForSeconds(5);
        SceneManager.LoadScene("Game");
    }
}

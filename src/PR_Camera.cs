/*
 * Fits the orthographic camera to the screen each frame. On R, it renders one frame to a 1440x2560
 * texture and writes it out as a PNG.
 */
using UnityEngine;

public class PR_Camera : MonoBehaviour {

	public Camera gameCamera;
	public Texture2D cursor;

	void Start()
	{

	}

	void Update ()
	{
		float multiplier = 5.4f;
		float aspect = 16.0f/9.0f;
		// Orthographic size is (height / width) × 5.4 / (16/9), which keeps the horizontal view
		// fixed. A 1080x1920 portrait screen gives 1.778 × 5.4 / 1.778 = 5.4, and taller screens
		// get a larger size.
		float height = (float)gameCamera.scaledPixelHeight/(float)gameCamera.scaledPixelWidth*multiplier/aspect;
		gameCamera.orthographicSize = height;
		if (Input.GetKeyDown (KeyCode.R)) {
			Texture2D image = RTImage();
			byte[] _bytes =image.EncodeToPNG();
			Object.Destroy(image);
			System.IO.File.WriteAllBytes("C:/Giants/Screenshots/SavedScreen.png", _bytes);
		}
	}

	Texture2D RTImage() 
	{
		// The Render Texture in RenderTexture.active is the one
		// that will be read by ReadPixels.
		var rect = new Rect (0,0,1440,2560);
		var currentRT = new RenderTexture (1440, 2560, 24);
		var image = new Texture2D (1440, 2560, TextureFormat.RGBA32, false);
		// The camera renders into a temporary target that is made active so ReadPixels can copy
		// it. Both are reset to null afterwards so normal rendering goes back to the screen.
		gameCamera.targetTexture = currentRT;
		gameCamera.Render ();
		RenderTexture.active = currentRT;

		image.ReadPixels (rect, 0, 0);
		//// Reset the Render Texture
		gameCamera.targetTexture = null;
		RenderTexture.active = null;
		Object.Destroy (currentRT);
		currentRT = null;
		// Done
		return image;
	}


}

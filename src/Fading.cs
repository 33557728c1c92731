using UnityEngine;

/// <summary>
/// Draws a full-screen black texture through OnGUI and fades its alpha toward the current direction
/// every frame.
/// </summary>
public class Fading : MonoBehaviour
{

	// The texture we will draw during the fading (a single black pixel will do - we'll scale it).
	public Texture2D fadeOutTexture;
	 
	// The speed that we're fading at (returned by BeginFade).
	public float fadeSpeed = 0.8f;

	// The order in the draw hierarchy that we'll be drawn at. -1000 will draw us above everything else.
	private int drawDepth = -1000;
	 
	// The alpha value (transparency) of the texture (0 is fully transparent, 1 is fully opaque).
	public float alpha = 1.0f;
	 
	// The direction we're fading (-1 = From black to clear, 1 = From clear to black).
	private int fadeDir = -1;

    private void OnGUI()
    {
        // Get the alpha value for this frame; multiply the direction (in or out) by the speed, then 
        // multiply that by the amount of time that has passed since the last update was called; then
        // clamp the resulting value between 0 and 1.
        alpha += fadeDir * fadeSpeed * Time.deltaTime;
        // The clamp keeps alpha between 0 and 1, so calling FadeIn or FadeOut again partway
        // through picks up from the current alpha.
        alpha = Mathf.Clamp01(alpha);

        // Get the color for the fade; black with the alpha value.
        GUI.color = new Color(0, 0, 0, alpha);

        // Set the depth of the GUI texture for this frame.
        GUI.depth = drawDepth;

        // Draw the texture over the full screen size.
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeOutTexture);
    }

    private float BeginFade(int dir)
    {
        // Set the fade direction.
        fadeDir = dir;

        // Return the fade speed for when we call this method.
        return fadeSpeed;
    }

    public void FadeIn()
    {
        // Call the BeginFade method, sending the direction (-1) to fade in.
        BeginFade(-1);
    }

    public void FadeOut()
    {
        // Call the BeginFade method, sending the direction (1) to fade out.
        BeginFade(1);
    }

    private void Start()
    {
        // Alpha starts at 1, so the scene opens fully black and clears in about 1.25 seconds at a
        // fade speed of 0.8.
        BeginFade(-1);

    }

}

/*
 * Each time it is enabled, all listed images and texts return to full opacity and a countdown of
 * timeToFade restarts; after that, alpha falls by fadeSpeed per second, and the object deactivates
 * at zero.
 */
using UnityEngine.UI;
using UnityEngine;

public class AutoFade : MonoBehaviour {

	public float timeToFade;
	public float currentDelay;
	public float fadeSpeed;

	private float currentAlpha;

	public Image[] images;
	public Text[]  texts;

	private void OnEnable()
	{
		currentAlpha = 1;
		currentDelay = timeToFade;
		foreach (Image img in images) {
			img.color = new Color (img.color.r, img.color.g, img.color.b, 1);
		}
		foreach (Text txt in texts) {
			txt.color = new Color (txt.color.r, txt.color.g, txt.color.b, 1);
		}
	}
	// Update is called once per frame
	void Update () {
		currentDelay -= Time.deltaTime;
		if (currentDelay <= 0) {
			// Example: with fadeSpeed 2 the fade lasts 0.5 seconds after the delay.
			currentAlpha -= Time.deltaTime * fadeSpeed;
			foreach (Image img in images) {
				img.color = new Color (img.color.r, img.color.g, img.color.b, currentAlpha);
			}
			foreach (Text txt in texts) {
				txt.color = new Color (txt.color.r, txt.color.g, txt.color.b, currentAlpha);
			}
		}
		if (currentAlpha <= 0) {
			gameObject.SetActive (false);
		}
	}
}

/*
 * Each frame, sizes the text to its preferred size and stretches the background image to that size
 * plus fixed padding.
 */
using UnityEngine;
using UnityEngine.UI;
public class WidthImageAtText : MonoBehaviour 
{
	public Text t;	
 	public Image bg;
 	public float plusWidth;
 	public float plusHeigh;

	void Start ()
	{
 		bg.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
	}
	
	// Update is called once per frame
	void Update () 
	{				
		t.GetComponent<RectTransform>().sizeDelta = new Vector2(t.preferredWidth, t.preferredHeight);
		// Example: preferred 120x30 with padding 10 and 4 gives a 130x34 background.
		Vector2 newSize = new Vector2(t.preferredWidth+plusWidth, t.preferredHeight+plusHeigh);
		bg.GetComponent<RectTransform>().sizeDelta = newSize;
		
	}
}

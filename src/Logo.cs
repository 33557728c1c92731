/*
 * Runs the intro logo: the text fades in from left to right through its colour gradient while a
 * countdown runs, then the screen fades out and the next scene is picked from the save data. Skip
 * cuts the countdown to zero and speeds up the fade, and Update does the rest on later frames.
 * Once the load is issued, the component disables itself so the load happens only once.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using TMPro;
using UnityEngine.SceneManagement;
using static SaveManager;
using System;

public class Logo : MonoBehaviour
{
    public TextMeshPro textMeshPro;
    public TMP_ColorGradient textGradient;

    public List<string> withoutSpace;
    public List<string> needSpace;

    public float timeMax;
    public float timeCurrent;

    [Scene]
    public string sceneMenu;
    [Scene]
    public string sceneSelectCharacter;
    [Scene]
    public string sceneLanguage;

    private float gradientColorLeft;
    private float gradientColorRight;

    public Fading fade;

    private void Start()
    {
        // The countdown starts full and the gradient starts as fully transparent white;
        // ForceMeshUpdate makes the text mesh pick up the new colours right away.
        timeCurrent = timeMax;

        textGradient.bottomLeft = new Color(1, 1, 1, 0);
        textGradient.topLeft = new Color(1, 1, 1, 0);
        textGradient.bottomRight = new Color(1, 1, 1, 0);
        textGradient.topRight = new Color(1, 1, 1, 0);

        textMeshPro.ForceMeshUpdate();
    }

    private void Update()
    {
        // The left corners gain alpha at a third per second and reach 1 after about three seconds;
        // only then do the right corners start, at half per second, so they need about two seconds
        // more.
        gradientColorLeft += Time.deltaTime/3;
        if(gradientColorLeft >= 1)
        {
            gradientColorRight += Time.deltaTime / 2;
        }


        
        textGradient.bottomLeft = new Color(1, 1, 1, gradientColorLeft);
        textGradient.topLeft = new Color(1, 1, 1, gradientColorLeft);
        textGradient.bottomRight = new Color(1, 1, 1, gradientColorRight);
        textGradient.topRight = new Color(1, 1, 1, gradientColorRight);
         

        textMeshPro.ForceMeshUpdate();

        timeCurrent -= Time.deltaTime;

        if (timeCurrent <= 3)
        {
            // The last three seconds fade slowly; after Skip the timer is already out and its
            // faster speed stays.
            if (timeCurrent > 0) fade.fadeSpeed = 0.25f;

            // Loading waits until the fade is opaque and the countdown is over. With no language
            // chosen in the first save slot, the language scene loads; with one chosen, the menu
            // loads if a first character was picked, and character selection loads otherwise.
            if(fade.alpha >= 1f && timeCurrent <= 0f)
            {
                if (SaveManager.Instance.saveData.campainSaver[0].languageSelected)
                {
                    if (SaveManager.Instance.saveData.campainSaver[0].firstCharacterIsSelected)
                    {
                        SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene());
                        SceneManager.LoadScene(sceneMenu);
                    }
                    else
                    {
                        SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene());
                        SceneManager.LoadScene(sceneSelectCharacter);
                    }
                }
                else
                {
                    SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene());
                    SceneManager.LoadScene(sceneLanguage);
                }
                enabled = false;
            }
            else if (timeCurrent <= 0f)
            {
                // Until the fade reaches full alpha, FadeOut is called again on each frame after
                // the countdown ends.
                fade.FadeOut();
            }
        }

    }

    public void Skip()
    {
        timeCurrent = 0;
        fade.fadeSpeed = 2;
        // The first AudioSource that FindObjectOfType returns is disabled.
        FindObjectOfType<AudioSource>().enabled = false;
    }


    private string AddSpacesToSentence(string text)
    {
        if (string.IsNullOrEmpty(text))
            return string.Empty;

        StringBuilder newText = new StringBuilder(text.Length * 2);
        newText.Append(text[0]);
        for (int i = 1; i < text.Length; i++)
        {
            // && binds tighter than ||, so a character in needSpace always gets a space before it,
            // even after a space. An uppercase letter gets one only if the previous character is
            // not a space and the letter is not in withoutSpace, so "HelloWorld" becomes "Hello
            // World". The first character never gets a space.
            if (char.IsUpper(text[i]) && text[i - 1] != ' ' && !withoutSpace.Contains(text[i].ToString()) || needSpace.Contains(text[i].ToString()))
                newText.Append(' ');
            newText.Append(text[i]);
        }
        return newText.ToString();
    }
}

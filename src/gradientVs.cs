/*
 * Each frame, eases the text face texture's vertical scale toward 1 and fades the bottom and top
 * gradient colors toward colors entries chosen by the rounded cosine and sine of elapsed time.
 */
using TMPro;
using UnityEngine;

public class gradientVs : MonoBehaviour
{
    public TextMeshPro textMeshPro;
    public TMP_ColorGradient gradient;
    public Color[] colors;
    public float time;
    public int sin;
    public int cos;
    public Material mat;

    private void Start()
    {
        mat = GetComponent<MeshRenderer>().material;
    }
    void Update()
    {
        mat.SetTextureScale("_FaceTex", new Vector2(1, Mathf.Lerp(mat.GetTextureScale("_FaceTex").y, 1, Time.deltaTime * 2)));
        time += Time.deltaTime * 40;
        // Rounding yields -1, 0 or 1, so these indices span 0 to 2 and colors needs three entries;
        // at t=2, sin≈0.91 gives index 2.
        sin = Mathf.RoundToInt(Mathf.Sin(Time.time)) +1;
        cos = Mathf.RoundToInt(Mathf.Cos(Time.time)) +1;
        
        
        gradient.bottomLeft = gradient.bottomRight = Color.Lerp(gradient.bottomRight, colors[cos], Time.deltaTime * 2);
        gradient.topLeft = gradient.topRight = Color.Lerp(gradient.topRight , colors[sin], Time.deltaTime * 2);
       
        textMeshPro.ForceMeshUpdate();
    }
}

using UnityEngine;

public class BlockEffect : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Registers this effect with the BlockCast in the scene.
        FindObjectOfType<BlockCast>().destroyPart = gameObject;
	}
}

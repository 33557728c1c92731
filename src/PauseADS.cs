using UnityEngine;

public class PauseADS : MonoBehaviour  
{
	// Use this for initialization
	void Start ()
	{
	 // Start runs only once per component, so re-enabling the object won't repeat this.
	 GBNHZshow.Instance.Show("pause");
	}	
}

using UnityEngine;

public class iCloudIntegration : MonoBehaviour {

  	/// <summary>
  	/// Starts false, and nothing in this class sets it.
  	/// </summary>
  	public bool isICloudAvailable = false;

	// Use this for initialization
    void Awake()
    {
     
    }    
}

using UnityEngine;

public class Temporary : MonoBehaviour {
	
	/// <summary>
	/// Seconds of scaled time before this object destroys itself.
	/// </summary>
	public float lifeTime = 1.0f;
	// Update is called once per frame
	void Update () {
		lifeTime -= Time.deltaTime;	
		if(lifeTime <= 0)
			Destroy(gameObject);
	}
}

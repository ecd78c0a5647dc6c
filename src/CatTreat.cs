/*
 * Destroys the treat when it enters a trigger tagged tag_Exit.
 */
using UnityEngine;

public class CatTreat : MonoBehaviour {
	
	void OnTriggerEnter(Collider other) {
		if (other.gameObject.tag.Equals("tag_Exit")) {
			Destroy(this.gameObject);
		}
	}
}

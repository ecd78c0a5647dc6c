using UnityEngine;

public class MakePixelPerfect : MonoBehaviour {
	tk2dSprite anim;
	// Use this for initialization
	void Start () {
		anim = GetComponent<tk2dSprite>();
		// Runs once at start, so the sprite is sized to its pixel size only then.
		anim.MakePixelPerfect();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

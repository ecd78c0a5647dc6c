using UnityEngine;

public class TestColor : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
		ZonsterPhysicsNode node = gameObject.GetComponent<ZonsterPhysicsNode>();
		// A random opaque colour. Setting renderer.material gives this renderer its own material
		// instance.
		Color initColor = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f), 1f);
		node.gameObject.renderer.material.color = initColor;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

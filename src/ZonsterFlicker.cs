/*
 * Blinks the renderer of the first animated sprite found under this object, switching it on or off
 * whenever more than 0.1 s of frame time has built up.
 */
using UnityEngine;

public class ZonsterFlicker : MonoBehaviour
{
	private const float flickerToggleDuration = 0.1f;
	private float	flickerTimeCounter = 0.0f;
	
	private tk2dAnimatedSprite spriteImage;
	
	void Start() {
		spriteImage = gameObject.GetComponentInChildren<tk2dAnimatedSprite>();
	}

	void Update() {
		flickerTimeCounter += Time.deltaTime;
		
		if(flickerTimeCounter > flickerToggleDuration){
			flickerTimeCounter = 0.0f;
			ToggleFlicker();
		}
	}
	
	void ToggleFlicker() {
		spriteImage.gameObject.renderer.enabled = !spriteImage.gameObject.renderer.enabled;
	}
}

using System;
using UnityEngine;
 
public class BombMovement : MonoBehaviour
{	
	#region UNITY_PROPERTIES
	private Transform trans;
	public GameObject explosionSmoke;
	#endregion

	#region DEFINES
	public const float baseSpeed = 100.0f;
	public const float baseExplosionRadius = 150.0f;
	public const float baseExplosionPower = 100000000000.0f;
	private const float travelDamp = 2.0f;
	private const float scalePercentage = 0.7f;
	#endregion
	
	private float travelTime;
	private float travelDistance;
	private float maxScale;
	private float baseScale;
	
	private enum ScaleStatus
	{
		Scale_Up = 0,
		Scale_Down
	}
	
	private ScaleStatus scaleDirection;
	private float scaleStepSize;
	
	// we need metal force to reduce it so the bomb wont fall as hard as the pearl will
	// do reset on the sacale
	private float gravityReset; 
	
	// scaling
	private bool itemScaling = true;
	private float scalingRate = 100.0f;
	
	
	void Start()
	{
		trans = gameObject.transform;
		baseScale = trans.localScale.x;
		// The pulse grows to 170% of the prefab scale, e.g. 1.0 peaks at 1.7, after starting at
		// half size.
		maxScale = baseScale + (baseScale * scalePercentage);
		scaleDirection = ScaleStatus.Scale_Up;
		trans.localScale = new Vector3(baseScale*0.5f, baseScale*0.5f, baseScale*0.5f);
		gravityReset = GameDataManager.current.GameGravityFactor();
	}
	
	
	void Update()
	{
		if (GameStatusManager.current.IsGameRunning())
		{			
			if (itemScaling){
				scaleStepSize = Time.deltaTime * scalingRate;
			
				if (scaleDirection == ScaleStatus.Scale_Up)
				{
					trans.localScale +=  new Vector3(scaleStepSize, scaleStepSize, scaleStepSize);
				
					if (trans.localScale.x >= maxScale){
					  scaleDirection = ScaleStatus.Scale_Down;	
					}
				} else {
					trans.localScale -= new Vector3(scaleStepSize, scaleStepSize, scaleStepSize);
					// Scaling runs once: after shrinking back to the base scale the bomb begins to
					// fall and never pulses again.
					if (trans.localScale.x <= baseScale){
						trans.localScale =  new Vector3(baseScale, baseScale, baseScale);
						itemScaling = false;
					}
				}	
			} else {
				travelTime += Time.deltaTime / travelDamp;
				// Fall distance follows ½·g·t², with time slowed by travelDamp and the whole value
				// divided by the game's gravity factor so bombs fall more gently than creatures; each
				// frame moves the bomb by the distance added since the last one.
				float previousDistance = travelDistance;
				travelDistance = 0.5f * Physics.gravity.magnitude * travelTime * travelTime / gravityReset;
				trans.position -= new Vector3(0, travelDistance - previousDistance, 0);
				
				if (trans.position.y < -300)
				{
					Destroy(gameObject);
				}
			}
		}
	}
	
	
	void OnTriggerEnter (Collider other)
	{
		if (other.gameObject.CompareTag("tag_Zonster"))
		{
			ZonsterPhysicsNode node = other.gameObject.GetComponent<ZonsterPhysicsNode>();
			
			// A bomb bursts only on creatures already resting on the pile, not on ones still
			// falling.
			if (node.DidTouchPile())
			{
				CreateExplosion();
			}
		}
	}
	
	
	private void CreateExplosion()
	{
		Vector3 explosionPos = trans.position;
		Collider[] colliders = Physics.OverlapSphere(explosionPos, baseExplosionRadius);
		

		// create the explosion
		Instantiate(explosionSmoke, new Vector3(trans.position.x, trans.position.y, baseSpeed), Quaternion.identity);
		
		foreach (Collider hit in colliders) {
			
			// Only creatures with a rigidbody within baseExplosionRadius react; the bomb is
			// destroyed after a single burst.
			if (hit.rigidbody && hit.gameObject.tag.Equals("tag_Zonster")) {
				hit.gameObject.GetComponent<ZonsterPhysicsNode>().StartHitByBombScaling();
			}
	    }
		
		Destroy(gameObject);
	}
}

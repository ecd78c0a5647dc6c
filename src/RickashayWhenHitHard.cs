/*
 * Spins an object and drifts it at a velocity handed in through Rickashay. Until that call the
 * velocity is zero, so the object only rotates in place.
 */
using UnityEngine;

public class RickashayWhenHitHard : MonoBehaviour {
	
	Transform trans;
	Vector3 rickashayVelocity;
	float xValue;
	float yValue;
	float rotSpeed;
	
	// Use this for initialization
	void Start () {
		trans = gameObject.transform;
		xValue = trans.position.x;
		yValue = trans.position.y;
		// The integer range gives a speed of 1 to 4, and the sign flips on 49 of the 99 possible
		// rolls.
		rotSpeed = Random.Range(1, 5);
		if(Random.Range(1, 100) < 50)
		{
			rotSpeed *= -1f;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		xValue += Time.deltaTime * rickashayVelocity.x;
		yValue += Time.deltaTime * rickashayVelocity.y;
		
		trans.RotateAround(Vector3.forward, Time.deltaTime * rotSpeed);
		
		trans.position = new Vector3(xValue, yValue, trans.position.z);
	}
	
	
	public void Rickashay(Vector3 vel)
	{
		rickashayVelocity = vel;
	}
}

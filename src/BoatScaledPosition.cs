/*
 * Centres the object horizontally at y = 0 when it starts.
 */
using UnityEngine;

public class BoatScaledPosition : MonoBehaviour
{	
	void Start ()
	{
		gameObject.transform.position = new Vector3(CameraZoom.GetScreenWidth() / 2.0f, 0, gameObject.transform.position.z);
	}
}

/*
 * Wall decoration that keeps placement percentages and fetches its sprite in Init.
 */
using UnityEngine;


public class WallDeco : WallObject
{

	
	public float xPositionPct=0.0f;
	public float yPositionPct=0.0f;
	
	public WallDeco ()
	{
	}
	
	
	public override void Init()
	{
		sprite = gameObject.GetComponent<tk2dSprite>();
	}
}

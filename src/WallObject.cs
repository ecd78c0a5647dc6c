/*
 * Base for wall pieces. Awake turns any collider into a trigger, caches the transform and renames
 * the object. Subclasses fill in the sprite in Init.
 */
using UnityEngine;

public class WallObject :  MonoBehaviour {
	
    protected Transform trans;
	protected tk2dSprite sprite;
	
	void Awake(){
        if(gameObject.collider != null){
        	gameObject.collider.isTrigger = true;
        }
        trans = gameObject.transform;
		gameObject.name = "walldeco";
	}
	
	// Use this for initialization
	void Start () {
	}
	
	public virtual void Init(){
	}
	
	
	public float GetHeight()
	{
		return trans.collider.bounds.size.y;
	}
	
}

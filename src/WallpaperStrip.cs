/*
 * Wallpaper strip that, in Init, makes its sprite pixel-perfect and scales itself so its collider
 * spans the screen width.
 */
using UnityEngine;

public class WallpaperStrip : WallObject
{

	public WallDeco possibleDeco = null;
	
	
	public WallpaperStrip ()
	{
	}
	
		
	public override void Init()
	{
		sprite = gameObject.GetComponent<tk2dSprite>();
		sprite.MakePixelPerfect();
		
		// For example, a screen width of 20 over a collider width of 10 gives 2, turning scale
		// (1,1,1) into (2,2,1).
		float scale = CameraZoom.GetScreenWidth()/trans.collider.bounds.size.x;
		
		if(scale>0){
		 trans.localScale = new Vector3(trans.localScale.x*scale, (trans.localScale.y*scale)/trans.localScale.x, trans.localScale.z);
		
		}
	}
}

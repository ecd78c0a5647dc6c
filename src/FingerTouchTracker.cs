/*
 * Holds one finger's first and latest screen positions and a dirty flag that UpdateTracker sets
 * and FingerTouchManager clears each frame; the constructor updates at once, so a new tracker
 * starts dirty.
 */
using UnityEngine;

public class FingerTouchTracker {
	
	public bool isDirty = false;
	public int fingerId;
	public Vector2 startPoint;
	public Vector2 endPoint;
	
	public FingerTouchTracker (Touch touch) {
		fingerId = touch.fingerId;
		
		BeginTracker(touch);
		UpdateTracker(touch);
	}
	
	public void Clean() {
		isDirty = false;
	}
	
	public void BeginTracker(Touch touch) {
		startPoint = new Vector2(touch.position.x, touch.position.y);
		endPoint = this.startPoint;
	}
	
	public void UpdateTracker(Touch touch) {
		isDirty = true;
		
		endPoint = new Vector2(touch.position.x, touch.position.y);
	}
	
	public void End() {
		
	
	}
}

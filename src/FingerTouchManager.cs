/*
 * Turns finger swipes into thrown cat treats. Each frame while GameController.current.touchActive
 * is set, every FingerTouchTracker is marked clean. Each current touch then updates the tracker
 * stored under its fingerId, or starts a new one, and any tracker still clean belongs to a finger
 * no longer reported, so it is ended. Ending projects the swipe onto the top cats' depth and,
 * while treats remain, FireCatTreaet launches one, aiming it at a cat when the swipe points close
 * enough to it.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class FingerTouchManager : MonoBehaviour {
	
	ArrayList trackers = new ArrayList();
	
	/// <summary>
	/// Maps each fingerId to its live tracker, or to null once that tracker has ended.
	/// </summary>
	private Hashtable trackerLookup = new Hashtable();
	private ArrayList endedTrackers;
	/// <summary>
	/// Objects tagged tag_TopCat, gathered once in Start; FireCatTreaet aims at these.
	/// </summary>
	private GameObject[] topCats;
	
	// 10 degree tolerance
	private const float directionCorrectionTolerance = 10f;
	public GameObject catTreat;
	private float distance;
	public AudioClip throwSound;
	
	void Start()
	{
		endedTrackers = new ArrayList();
		
		topCats = GameObject.FindGameObjectsWithTag("tag_TopCat");
	}
	
	void Update () {
		if(GameController.current.touchActive)
		{
			// Cleaning first means only trackers updated by a touch below are dirty at the end of
			// the frame.
			foreach (FingerTouchTracker tracker in trackers) {
				tracker.Clean();
			}
			
			foreach (Touch touch in Input.touches) {
				FingerTouchTracker tracker = (FingerTouchTracker)trackerLookup[touch.fingerId];
				
				// A null lookup covers both a new finger and one whose tracker ended, since
				// EndTracking stores null rather than removing the key.
				if(tracker != null) {
					tracker.UpdateTracker(touch);
				} else {
					tracker = BeginTracking(touch);
				}
			}
			
			// Ended trackers are gathered separately because EndTracking removes from trackers,
			// and changing an ArrayList during foreach throws.
			endedTrackers.Clear();
			
			foreach (FingerTouchTracker tracker in trackers) {
				if(!tracker.isDirty) {
					endedTrackers.Add(tracker);
				}
			}
			
			foreach (FingerTouchTracker endedTracker in endedTrackers) {
				EndTracking(endedTracker);
			}
		}
	}
	
	/// <summary>
	/// Drops every tracker without ending it, so a swipe in progress at the pause throws no treat.
	/// </summary>
	public void ClearTrackersForPause()
	{
		trackers.Clear();
		endedTrackers.Clear();
		trackerLookup.Clear();
	}
	
	private FingerTouchTracker BeginTracking(Touch touch) {
		
			FingerTouchTracker tracker = new FingerTouchTracker(touch);
			
			trackers.Add(tracker);
			trackerLookup[touch.fingerId] = tracker;
			
			return tracker;
	}
	
	private void EndTracking(FingerTouchTracker tracker) {
		
		// Both points are projected at the top cats' depth, so the swipe and the cats lie on
		// one plane for the angle test.
		Vector3 startPos = Camera.main.ScreenToWorldPoint(new Vector3(tracker.startPoint.x,tracker.startPoint.y,GameController.TOP_CAT_Z));
		Vector3 endPos = Camera.main.ScreenToWorldPoint(new Vector3(tracker.endPoint.x,tracker.endPoint.y,GameController.TOP_CAT_Z));
		startPos.z=GameController.TOP_CAT_Z;
		endPos.z=GameController.TOP_CAT_Z;
		if(GameController.current.CurrentCatTreats() > 0)
		{
			FireCatTreaet( startPos, endPos );
		}
		
		
		// remove tracking
		trackers.Remove(tracker);
		trackerLookup[tracker.fingerId] = null;
	}
	
	
	private void FireCatTreaet(Vector3 startPos, Vector3 endPos)
	{
		float distanceMoved = Vector3.Distance(startPos, endPos);
		
		distance = distanceMoved;
		
		// Swipes of 30 world units or less at the cats' depth throw nothing and use no treat.
		if(distanceMoved > 30f)
		{
			float minAngle = 100000000f;
			float tempAngle;
			
			int selectedCatIndex = 0;
			
			// Picks the cat whose direction from the swipe start makes the smallest angle with the
			// swipe; with no cats minAngle stays huge and the free throw below is used.
			for(int i=0; i<topCats.Length; i++)
			{
				GameObject tempCat = topCats[i];
				
				tempAngle = Vector3.Angle(endPos-startPos, tempCat.transform.position-startPos);
				if(tempAngle < minAngle)
				{
					minAngle = tempAngle;
					selectedCatIndex = i;
				}
			}
			
			GameObject tempCatTreat = (GameObject)Instantiate(catTreat, endPos, Quaternion.identity);
			
			audio.PlayOneShot(throwSound, 0.2f);
			
			// Within 10 degrees the throw snaps onto the chosen cat, with a force pointing
			// straight at it that grows with swipe length and gravity; otherwise the raw swipe
			// vector, scaled by screen height, sets the force.
			if(minAngle < directionCorrectionTolerance)
			{
				tempCatTreat.rigidbody.AddForce(Vector3.Distance(endPos, startPos)*Vector3.Normalize(topCats[selectedCatIndex].transform.position-startPos)*1000f*Physics.gravity.magnitude);
			}
			else
			{
				tempCatTreat.rigidbody.AddForce((endPos-startPos)*CameraZoom.GetScreenHeight()*0.7f );
			}
			
			// Random spin about z; the int overload of Random.Range never returns 100000.
			tempCatTreat.rigidbody.AddTorque(0f, 0f, Random.Range(10000, 100000));
			GameController.current.CatTreatUsed();
		
		
		}
		
	}
	
}

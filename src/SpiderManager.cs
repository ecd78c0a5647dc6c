/*
 * Spawns spiders above a random point along the top of the screen at random intervals when the
 * current level has spiders, and disables itself otherwise.
 */
using UnityEngine;

public class SpiderManager : MonoBehaviour {
	public GameObject spider;
	float spiderAttackMinTime;
	float spiderAttackMaxTime;
	int spiderAttackProbability;
	float nextAttackTime;
	// Use this for initialization
	void Start () {
	
		if(GameDataManager.current.GetLevelData(GameDataManager.current.CurrentGameLevel()).haveSpiders == 0)
		{
			enabled = false;
			return;
		}
		
		// Anchors at the top edge on the shared moving z plane; spawns are offset from this
		// position.
		transform.position = new Vector3(0, CameraZoom.GetScreenHeight(), GameController.movingZPlane);
		
		LevelData levelData = GameDataManager.current.GetLevelData(GameDataManager.current.CurrentGameLevel());
		spiderAttackMinTime = levelData.spiderAttackMinTime;
		spiderAttackMaxTime = levelData.spiderAttackMaxTime;
		spiderAttackProbability = levelData.spiderAttackProbability;
		nextAttackTime = Time.time + Random.Range(spiderAttackMinTime, spiderAttackMaxTime);
	}
	
	// Update is called once per frame
	void Update () {
		if(nextAttackTime < Time.time)
		{
			nextAttackTime = Time.time + Random.Range(spiderAttackMinTime, spiderAttackMaxTime);
			// Random.Range(1, 100) yields 1 to 99, so a probability of 30 spawns on 29 of 99
			// rolls. The timer resets whether or not a spider appears.
			if(Random.Range(1, 100) < spiderAttackProbability)
			{
				GameObject spiderIns = (GameObject) Instantiate(spider, gameObject.transform.position, Quaternion.identity);
				// x lands 10% to 90% of the way across the screen, and y one collider height above
				// the top.
				spiderIns.transform.position += new Vector3(Random.Range(CameraZoom.GetScreenWidth() * 0.1f, CameraZoom.GetScreenWidth() * 0.9f), spiderIns.collider.bounds.size.y, 0f);
			}
		}
	}
	
	
	public void SpawnSpider(Vector3 spiderInitLocation)
	{
		GameObject spiderIns = (GameObject) Instantiate(spider, spiderInitLocation, Quaternion.identity);
		// Shifts the spider down by half its collider height from the given point.
		spiderIns.transform.position -= new Vector3(0f, spiderIns.collider.bounds.size.y / 2f, 0f);
	}
}

/*
 * Runs one spider through a fixed sequence: several preview drops and climbs, then one attack drop
 * and a final climb, after which it destroys itself. Each leg interpolates the y position from
 * startYPos to moveToYPos while timeCounter goes from 0 to 1, and PickNewAction chooses the next
 * leg once it passes 1. A LineRenderer draws the web from the spawn point to the spider, and a
 * trigger lets the spider knock out one eligible zonster.
 */
using UnityEngine;

public enum SpiderMovementType {
	Preview_Going_Down, Preview_Going_Up, Attack_Going_Down, Attack_Going_Up
}

[RequireComponent(typeof(AudioSource))]
public class Spider : MonoBehaviour {
	SpiderMovementType movementType;
	float startYPos;
	float moveToYPos;
	Transform trans;
	/// <summary>
	/// Scales how fast timeCounter advances. A leg takes 1 s, or about 0.67 s once the attack sets
	/// this to 1.5, which also holds for the climb after it.
	/// </summary>
	float moveingSpeed = 1f;
	float timeCounter;
	int previewCounter;
	int previewMoves;
	bool caughtOne = false;
	
	Vector3 spiderStartPos;
	LineRenderer spiderWeb;
	
	public GameObject explosionSmoke;
	public AudioClip appearSound;
	public AudioClip attackSound;

	void Awake()
	{
		trans  = gameObject.transform;
		caughtOne = false;
		timeCounter = 0f;
	}
	// Use this for initialization
	void Start () {
	
		movementType = SpiderMovementType.Preview_Going_Down;

		int minMoves = GameDataManager.current.GetLevelData(GameDataManager.current.CurrentGameLevel()).minSpiderWarningMoves;
		int maxMoves = GameDataManager.current.GetLevelData(GameDataManager.current.CurrentGameLevel()).maxSpiderWarningMoves;
		// Adds 1 so the maximum is included, since the integer maximum of Random.Range is
		// exclusive.
		previewMoves = Random.Range(minMoves, maxMoves + 1);
		
		spiderWeb = gameObject.GetComponent<LineRenderer>();
		spiderStartPos = trans.position;
		spiderWeb.SetPosition(0, spiderStartPos);
		spiderWeb.SetPosition(1, spiderStartPos);
		
		PickPreviewDownPoint();
		
		spiderWeb.enabled = true;
		audio.PlayOneShot(appearSound, 0.2f);

	}
	
	void Update ()
	{
		if(GameStatusManager.current.IsGameRunning())
		{
			// Lerp clamps its t, so a final step past 1 lands exactly on the target before the
			// next leg is picked.
			if(timeCounter <= 1f)
			{
				timeCounter += Time.deltaTime * moveingSpeed;
				float yPos = Mathf.Lerp (startYPos, moveToYPos, timeCounter);
				trans.position = new Vector3(trans.position.x, yPos, trans.position.z);
				spiderWeb.SetPosition(1, trans.position);
			}
			else
			{
				PickNewAction();
			}
		}
	}
	
	void PickNewAction()
	{
		if(movementType == SpiderMovementType.Preview_Going_Down)
		{
			movementType = SpiderMovementType.Preview_Going_Up;
			PickPreviewUpPoint();
			
			// With previewMoves 2, previews run with the counter at 0, 1 and 2. Three cycles
			// happen, and the attack sound plays as the third climb starts.
			if(previewCounter == previewMoves)
			{
				audio.PlayOneShot(attackSound, 0.2f);
			}
		}
		else if(movementType == SpiderMovementType.Preview_Going_Up)
		{
			previewCounter++;
			if(previewCounter > previewMoves)
			{
				movementType = SpiderMovementType.Attack_Going_Down;
				PickAttackDownPoint();
			}
			else
			{
				movementType = SpiderMovementType.Preview_Going_Down;
				PickPreviewDownPoint();
			}
		}
		else if(movementType == SpiderMovementType.Attack_Going_Down)
		{
			movementType = SpiderMovementType.Attack_Going_Up;
			PickAttackUpPoint();
		}
		else if(movementType == SpiderMovementType.Attack_Going_Up)
		{
			Destroy(gameObject);
		}
	}
	
	
	//random Position points
	void PickPreviewDownPoint()
	{
		timeCounter = 0f;
		startYPos = trans.position.y;
		// Drops 30% to 100% of the distance down to 92.5% of the screen height: with height 10 and
		// a start at 12, that is 0.825 to 2.75.
		float maxMove = startYPos - CameraZoom.GetScreenHeight() * 0.925f;
		moveToYPos = startYPos - Random.Range(maxMove * 0.3f,maxMove);
	}
	
	void PickPreviewUpPoint()
	{
		timeCounter = 0f;
		startYPos = trans.position.y;
		float maxMove = CameraZoom.GetScreenHeight() * 1.15f - startYPos;
		moveToYPos = startYPos + Random.Range(maxMove * 0.3f, maxMove);
	}
	
	void PickAttackDownPoint()
	{
		timeCounter = 0f;
		startYPos = trans.position.y;
		moveToYPos = Random.Range(CameraZoom.GetScreenHeight() * 0.1f, CameraZoom.GetScreenHeight() * 0.3f);
		moveingSpeed = 1.5f;
	}
	
	void PickAttackUpPoint()
	{
		timeCounter = 0f;
		startYPos = trans.position.y;
		moveToYPos = CameraZoom.GetScreenHeight() * 1.2f;
	}
	
	public void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.tag == "tag_Zonster")
		{
			if(caughtOne)
				return;
			
			ZonsterPhysicsNode node = other.gameObject.GetComponent<ZonsterPhysicsNode>();
			
			// Only a zonster meeting all three node flags counts, and caughtOne limits the spider
			// to a single catch.
			if(node.isConnectionPossible && node.touchedThePile && node.jointsSolidified)
			{
				caughtOne = true;
				GameObject hittingSmoke = (GameObject) Instantiate(explosionSmoke, new Vector3(other.transform.position.x, other.transform.position.y, 110f), Quaternion.identity);
				hittingSmoke.transform.localScale = 0.2f * hittingSmoke.transform.localScale;
				other.gameObject.GetComponent<ZonsterPhysicsNode>().StartHitByBombScaling();
				
				// Only the target changes; movementType stays the same, so after this climb the
				// sequence carries on from its current state.
				if(movementType != SpiderMovementType.Attack_Going_Up)
					PickAttackUpPoint();
			}
		}
	}
}

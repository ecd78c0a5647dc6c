/*
 * Launches zonsters or mystery boxes from one throw point in bursts. ThrowZonsterController calls
 * StartFiring, and this component then fires a random-length sequence over later frames. When the
 * sequence ends it sends ReceiveThrowControl back so the controller can pick the next point.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class ThrowZonster : MonoBehaviour
{
	public GameObject throwController;
	Transform trans;
	float nextFireTime;
	float fireCounter;
	public  GameObject camZoom;
	public GameObject pivotPoint;
	public float throwDirection = 1.0f;
	int throwItemPipe;
	int maxSequenceThrows;
	public AudioClip[] throwSounds;
	bool haveControl;

	void Awake ()
	{
		haveControl = false;
		throwItemPipe = 1;
		maxSequenceThrows = 1;
	}

	// Use this for initialization
	void Start ()
	{
		trans = gameObject.transform;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(haveControl)
		{
			fireCounter += Time.deltaTime;

			if(fireCounter > nextFireTime)
			{
				// A level maximum of 1 gives a single throw. Otherwise each tick decrements the
				// pipe before firing, so a pipe of 3 gives three throws, with control handed back
				// just before the last one.
				if(maxSequenceThrows == 1)
				{
					haveControl = false;
	            	fireCounter = 0f;
					DoFire();
					throwController.SendMessage("ReceiveThrowControl", SendMessageOptions.RequireReceiver);
				}
				else if(maxSequenceThrows > 1 && throwItemPipe > 0)
				{
					fireCounter = 0f;
					throwItemPipe--;

					if(throwItemPipe == 0)
					{
						haveControl = false;
						throwController.SendMessage("ReceiveThrowControl", SendMessageOptions.RequireReceiver);
					}
					else 
					{
						CalculateNextSequenceFireTime();
					}

					DoFire();
				}
			}
		}
	}

	void CalculateNextSequenceFireTime()
	{
		nextFireTime = Random.Range(GameDataManager.current.GetZonsterThrowSequenceMinTime(), GameDataManager.current.GetZonsterThrowSequenceMaxTime());
	}

	void LoadFireSequence()
	{
		maxSequenceThrows = GameDataManager.current.MaxZonstersForCurrentLevel();
		// The burst length runs from 1 to the level maximum inclusive.
		throwItemPipe = Random.Range(1, maxSequenceThrows + 1);
	}

	void DoFire()
	{
		int pickZonster = Random.Range(0,GameDataManager.current.ZonsterArrayMaxIndex());
		Quaternion throwingAngle = Quaternion.Euler(0f, 0f, Random.Range(0,360));
		GameObject spinObject = null;
		
		if(Random.Range(1.0f,100.0f) < GameDataManager.current.MysteryBoxThrowProbability())
		{
			spinObject = (GameObject)Instantiate(GameController.current.mysteryBox, new Vector3(trans.position.x, trans.position.y, GameController.movingZPlane), throwingAngle);
			
			if(Random.Range(1.0f, 100.0f) < GameDataManager.current.EightBallSpawnProbability())
			{
				//Spawn 8Ball
				spinObject.SendMessage("SetHiddenObjectType", ZonsterNodeType.EightBall, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				//Spawn Cat Treat
				spinObject.SendMessage("SetHiddenObjectType", ZonsterNodeType.CatTreat, SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			spinObject = (GameObject) Instantiate(GameController.current.throwObjects[pickZonster], new Vector3(trans.position.x, trans.position.y, GameController.movingZPlane), throwingAngle);
		}
		
		// The test uses the zonster index even when a mystery box was spawned, so index 4 also
		// silences a box throw.
		if(pickZonster != 4)
		{
			audio.PlayOneShot(throwSounds[Random.Range(0, throwSounds.Length)], 0.5f);
		}
		
		float gravity = Physics.gravity.magnitude;
		float verticalHeight = Random.Range(trans.position.y, CameraZoom.GetScreenHeight()) - trans.position.y;
		float previousHeight = trans.position.y;
		float randomSpeed = Random.Range(CameraZoom.GetScreenWidth() * 0.1f, CameraZoom.GetScreenWidth() * 0.6f);
		
		// This is the upward speed that peaks verticalHeight above the thrower; tPlus is the climb
		// time and tMinus the fall from that peak down to y = 0. Dividing randomSpeed by their sum
		// lands the object randomSpeed units sideways at y = 0. With g 9.8, height 4.9 and the
		// thrower at 0, the speed is 9.8 and the flight lasts 2 s.
		float vSquare = Mathf.Sqrt(2f * gravity * verticalHeight);
		float tPlus = Mathf.Sqrt(2f * verticalHeight / gravity);
		float tMinus = Mathf.Sqrt(2f * (verticalHeight + previousHeight) / gravity);
		
		float horizontalVelocity =  throwDirection * randomSpeed / (tPlus + tMinus);
		
		spinObject.rigidbody.velocity = new Vector3(horizontalVelocity, vSquare, 0f);
	}
	
	public void StartFiring()
	{
		// A zero delay means the first throw comes on the next frame.
		nextFireTime = 0f;
		LoadFireSequence();
		haveControl = true;
	}
}

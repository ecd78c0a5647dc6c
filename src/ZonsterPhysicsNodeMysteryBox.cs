/*
 * A spinning box that falls until it passes a random height, then bursts open and launches itself
 * on an arc as its hidden item, a cat treat or an eight ball set through SetHiddenObjectType. Its
 * Awake and Start repeat the base setup without calling the base versions, so it is never
 * registered with GameController and plays no fly sound. Landing works as in the base class,
 * except that an opened eight ball explodes, shrinking nearby nodes and destroying itself. Removal
 * destroys the GameObject directly.
 */
using UnityEngine;
 
[RequireComponent(typeof(AudioSource))]
public class ZonsterPhysicsNodeMysteryBox : ZonsterPhysicsNode
{
    private const float baseExplosionRadius = 50.0f;

    private bool boxOpend = false;
    private float explodeYPos;
    private float throwDirection = 1.0f;
    public GameObject explosionSmoke;
    private float rotationSpeed;

    public AudioClip boxPopSound;
    public AudioClip catTreatWinSound;
    public AudioClip eightBallExplosionSound;

    public override void Awake()
    {

        float distToWallFromTrans = Vector3.Distance(gameObject.transform.position, new Vector3(0.0f, gameObject.transform.position.y, gameObject.transform.position.z));
        float distToWallFromTransAlt = Vector3.Distance(gameObject.transform.position, new Vector3(CameraZoom.GetScreenWidth(), gameObject.transform.position.y, gameObject.transform.position.z));

        if (distToWallFromTrans > distToWallFromTransAlt)
            throwDirection = -1.0f;

        gameObject.name = "mystery_box_" + Time.timeSinceLevelLoad;

        boxOpend = false;
        // Spin of 1 to 15 degrees per second, clockwise or counterclockwise with near-even odds.
        rotationSpeed = ((UnityEngine.Random.Range(1,100) < 50) ? -1.0f : 1.0f) * UnityEngine.Random.Range(1.0f, 15.0f);
    }
	
	public override void Start(){
		float yPos = gameObject.transform.position.y;
		// For example, a box starting at y 100 opens somewhere between y 80 and 90.
		explodeYPos = UnityEngine.Random.Range(yPos * 0.8f, yPos * 0.9f);
			
		anim = GetComponentInChildren<tk2dSpriteAnimator>();
		
		touchedThePile = false;
		isConnectedToBoat = false;
		isConnectionPossible = true;
		jointsSolidified = false;
        trans = gameObject.transform;
        catPaddle = GameObject.FindGameObjectWithTag("tag_Paddle");
		
		itemScaling = false;
       
		
        baseScale = anim.gameObject.transform.localScale.x;
        maxScale = baseScale + baseScale * scalePercentage;
        minScale = baseScale - baseScale * scalePercentage;
        scaleDirection = -1.0f;

        anim.gameObject.transform.position += new Vector3(0.0f, 0.0f, -1.0f * UnityEngine.Random.Range(1.0f, 5.0f));
	}
	
	public override bool BoxOpendStatus() {
		return boxOpend;
	}
	
	public override void FixedUpdate()
    {
		if(!boxOpend){
			// Checked every step until the box opens, since boxOpend is set only when the reveal
			// actually happens.
			if(trans.position.y < explodeYPos){
				RevealHiddenObjectAfterSomeTime();
			}
		}
		
		// Spins only until its first landing.
		if(!touchedThePile){
			trans.Rotate(0.0f, 0.0f, Time.deltaTime * rotationSpeed);
		}
		
        if (itemScaling)
        {
            scaleStepSize = Time.deltaTime * scalingRate;
            anim.gameObject.transform.localScale += scaleDirection * new Vector3(scaleStepSize, scaleStepSize, scaleStepSize);

            float curScale = anim.gameObject.transform.localScale.x;
            if (curScale >= maxScale || curScale <= minScale)
            {
                scaleDirection = scaleDirection * -1;
                scaleToggleCount++;
            }

            if (scaleToggleCount == scaleToggleAmount && Mathf.Abs(curScale - baseScale) <= scaleStepSize)
            {
                itemScaling = false;
                itemScalingDone = true;
                anim.gameObject.transform.localScale = new Vector3(baseScale, baseScale, baseScale);
            }

        }
        else if (bombHitScaling)
		{
		    scaleStepSize = Time.deltaTime * bombHitscalingRate;
		    anim.gameObject.transform.localScale -= new Vector3(scaleStepSize, scaleStepSize, scaleStepSize);
		
		    float curScale = anim.gameObject.transform.localScale.x;
		    if(curScale <= 0)
		    {
		        // Unlike the base class, the box destroys itself rather than going through the
		        // controller.
		        Destroy(gameObject); 
		    }
		}
    }
	
	
	public void SetHiddenObjectType(ZonsterNodeType itemID){
		secondaryNodeType = itemID;
	}
	
	
	public override void OnTriggerEnter(Collider other) 
	{
		 if(other.gameObject.tag == "tag_Exit"){
    		// Leaving through the exit destroys the box without counting a miss.
    		Destroy(gameObject);
		 }else if(other.gameObject.tag == "tag_WinMargin"){
		 	//just a tiny bit possible
            if(touchedThePile && jointsSolidified && isConnectionPossible){
				GameController.current.NextLevel();
            }
		 }
	}
	
	public override void OnCollisionEnter(Collision other){
		if(isConnectedToBoat || !isConnectionPossible){
			return;
		}
	
        if (other.gameObject.tag == "tag_Paddle")
        {
			if (isConnectionPossible){
			   
                // Unlike the base class, the animation is not paused on landing.
                FormJointWithBoat();
                isConnectedToBoat = true;
				jointsSolidified = true;
				if(!touchedThePile && !itemScalingDone){
            		itemScaling = true;
        		}
				touchedThePile = true;
				
				// An opened eight ball explodes on the paddle, and anything else, including a
				// closed box, plays the treat sound.
				if(boxOpend && secondaryNodeType == ZonsterNodeType.EightBall){
					CreateExplosion();
				}else{
                    audio.PlayOneShot(catTreatWinSound,0.2f);
                }
			}
			itemScalingDone = true;
			
        }else if(other.gameObject.tag == "tag_Zonster"){
	
			ZonsterPhysicsNode otherZonsterNode = other.gameObject.GetComponent<ZonsterPhysicsNode>();
			
			if (otherZonsterNode.isConnectionPossible && !DidTheyFormAJoint(otherZonsterNode) && otherZonsterNode.touchedThePile){
                
                StopMovement();
                DoIdle();
				ConnectObjectsWithJoint(other);
				jointsSolidified = true;
				
				if(!touchedThePile && !itemScalingDone){
            		itemScaling = true;
				}
				
				// The treat sound plays only on the first landing, while an opened eight ball
				// explodes whenever it joins the pile.
				if(boxOpend && secondaryNodeType == ZonsterNodeType.EightBall){
					CreateExplosion();
				}else if(!touchedThePile){
					PlayCatTreatSound();
				}
				touchedThePile = true;

			}
			itemScalingDone = true;	        
        }
	}

	private void RevealHiddenObjectAfterSomeTime() {
	 	// Opens only while still free-falling, so once landed or jointed the box stays closed.
	 	if(!touchedThePile && !isConnectedToBoat && isConnectionPossible && !jointsSolidified){
		   	SpawnHiddenObject();
			
			if(secondaryNodeType == ZonsterNodeType.CatTreat){
				anim.Play("to_cattreat");
			}else{
				anim.Play("to_eightball");
		   	}
			
			audio.PlayOneShot(boxPopSound, 0.2f);
			// Smoke spawns at z 100 at the box's x and y.
			Instantiate(explosionSmoke, new Vector3(trans.position.x, trans.position.y, 100.0f), Quaternion.identity);
			boxOpend = true;
	 	}
	}
	
	private void SpawnHiddenObject()
	{

		  Vector3 o = trans.position;
		  
		  Quaternion angle = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0, 360));
		  
		  float g = Physics.gravity.magnitude;
		  // The rise above the current y reaches at most the top of the screen. The distance is
		  // limited to the room between the box and the edge it is thrown toward.
		  float flightHeight = UnityEngine.Random.Range(o.y,CameraZoom.GetScreenHeight())-o.y;
		  float initialHeight = o.y;
		  float flightDistance = 0.0f;
		  
			if(throwDirection > 0){
                flightDistance = UnityEngine.Random.Range(0.0f, CameraZoom.GetScreenWidth() - o.x);
			}else{
				flightDistance = UnityEngine.Random.Range(0.0f, o.x);
			}
			
		  // Vy lifts the box exactly flightHeight, after which it falls flightHeight plus
		  // initialHeight to y 0, and Vx spreads flightDistance over both times. Example with g
		  // 10, height 5 and start y 15: Vy is 10, the peak comes after 1 s and the floor 2 s
		  // later, so a distance of 6 gives Vx 2.
		  float Vy = Mathf.Sqrt(2 * g * flightHeight);
		  float timeToPeak = Mathf.Sqrt(2*flightHeight/g);
		  float timeToFloor = Mathf.Sqrt(2*(flightHeight+initialHeight)/g);
		  float Vx = (throwDirection * flightDistance)/(timeToPeak+timeToFloor);
		  
		  //remove all of its velocity. yo. effs it up oh, yea
		  StopMovement();
		  
		  gameObject.rigidbody.velocity = (new Vector3(Vx, Vy, 0));
	}

    private void CreateExplosion()
    {
		Vector3 position = trans.position;
        // Gathers every collider within 50 units of the box.
        Collider[] colliders = Physics.OverlapSphere(position, baseExplosionRadius);
        GameObject explosionGO = (GameObject)Instantiate(explosionSmoke, new Vector3(trans.position.x,trans.position.y,100.0f), Quaternion.identity);
		AudioSource explosionAudio = explosionGO.AddComponent<AudioSource>();
		explosionAudio.playOnAwake = true;
		explosionAudio.loop = false;
		explosionAudio.audio.volume = 0.2f;
		explosionAudio.audio.clip = eightBallExplosionSound;
		explosionAudio.audio.Play();

        // Each collider with a rigidbody and the tag_Zonster tag starts bomb shrinking, which
        // ignores repeat hits.
        foreach (Collider c in colliders)
        {
            if (c.rigidbody && c.gameObject.tag.Equals("tag_Zonster"))
            {
                c.gameObject.GetComponent<ZonsterPhysicsNode>().StartHitByBombScaling();
            }
        }

        // The box is destroyed right after the blast starts.
        Destroy(gameObject); 
    }
	
	public void PlayCatTreatSound(){
        audio.PlayOneShot(catTreatWinSound, 0.2f);
	}
}

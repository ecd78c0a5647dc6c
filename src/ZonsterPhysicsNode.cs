/*
 * A falling creature that joins a pile. Start registers it with GameController.current and caches
 * the paddle, and then collisions decide its fate. Touching the paddle parents it to the paddle
 * and makes it kinematic, while touching a node already on the pile links the two with a
 * FixedJoint. The first landing plays a sound, updates the HUD and starts a short scale wobble in
 * FixedUpdate, while a bomb hit shrinks the sprite until the node is removed. Triggers count a
 * miss at the exit or advance the level at the win margin.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// The mystery box stores CatTreat or EightBall in secondaryNodeType as its hidden item.
/// </summary>
public enum ZonsterNodeType {
	Regular, MisteryBox, CatTreat, EightBall
}

public class ZonsterPhysicsNode : MonoBehaviour {

    /// <summary>
    /// The wobble swings 10% either side of the base scale and ends after two direction reversals.
    /// </summary>
    protected const float scalePercentage = 0.1f;
    protected const int scaleToggleAmount = 2;
	
    protected GameObject	catPaddle;
    
	protected Transform		trans;
	public bool				touchedThePile = false;
	public bool				isConnectedToBoat = false;
	public bool 			isConnectionPossible = true;
	public bool 			jointsSolidified = false;
	
	protected tk2dSpriteAnimator	anim;
	
	/// <summary>
	/// ConnectObjectsWithJoint uses the hard value as both break force and break torque.
	/// </summary>
	public static float LOOSE_JOINT_VALUE = 20000.0f;
	public static float HARD_JOINT_VALUE = 500000.0f;
	
	protected bool	itemScaling = true;
	/// <summary>
	/// Set once a wobble finishes or any collision has been handled, so the wobble plays at most on
	/// the first landing.
	/// </summary>
	protected bool	itemScalingDone = false;
	protected bool	bombHitScaling = false;
	protected float	maxScale = 0.0f;
	protected float	minScale = 0.0f;
	protected float	baseScale = 0.0f;
	protected float	scaleStepSize = 0.0f;
	protected int	scaleToggleCount = 0;
	protected float scaleDirection = 0.0f;
	
    protected float scalingRate = 50.0f;
    protected float bombHitscalingRate = 20.0f;
	
    protected string jumpAnimationName = "jump";
	
    public ZonsterNodeType initialNodeType = ZonsterNodeType.Regular;
    protected ZonsterNodeType secondaryNodeType;

    public virtual void Awake()
    {
        // The load-time suffix gives nodes created at different times distinct names.
        gameObject.name = "zonster_obj_" + Time.timeSinceLevelLoad;
    }

	public virtual void Start()
    {
		anim = GetComponentInChildren<tk2dSpriteAnimator>();
		
		// Registration happens only here, so a subclass that overrides Start without calling base
		// is never registered.
		GameController.current.AddZonsterNode(this);
		touchedThePile = false;
		isConnectedToBoat = false;
		isConnectionPossible = true;
		jointsSolidified = false;
        trans = gameObject.transform;
        catPaddle = GameObject.FindGameObjectWithTag("tag_Paddle");
		
		itemScaling = false;
       
		
        // For example, a base scale of 10 gives bounds 11 and 9, and a direction of -1 makes the
        // wobble shrink first.
        baseScale = anim.gameObject.transform.localScale.x;
        maxScale = baseScale + baseScale * scalePercentage;
        minScale = baseScale - baseScale * scalePercentage;
        scaleDirection = -1.0f;

        // Shifts only the sprite child by a random -1 to -5 on z, so stacked nodes sit at varied
        // depths.
        anim.gameObject.transform.position += new Vector3(0.0f, 0.0f, -1.0f * UnityEngine.Random.Range(1.0f, 5.0f));
		
		//if it wasnt touched before, after a while play the fly sound
		StartCoroutine("WaitForCrySound");
    }
	
	
	public ZonsterNodeType GetSecondaryNodeType(){
		return secondaryNodeType;
	}
	
	public virtual bool BoxOpendStatus() {
		return false;
	}
	
    public virtual void FixedUpdate()
    {
        if (itemScaling)
        {
            scaleStepSize = Time.deltaTime * scalingRate;
            anim.gameObject.transform.localScale += scaleDirection * new Vector3(scaleStepSize, scaleStepSize, scaleStepSize);

            float curScale = anim.gameObject.transform.localScale.x;
            // Reaching either bound reverses the direction and counts one reversal.
            if (curScale >= maxScale || curScale <= minScale)
            {
                scaleDirection = scaleDirection * -1;
                scaleToggleCount++;
            }

            // Trace with base 10 and step 1: 9 (first reversal), 10, then 11 (second reversal,
            // within one step of base). The scale then snaps to 10 and the wobble ends.
            if (scaleToggleCount == scaleToggleAmount && Mathf.Abs(curScale - baseScale) <= scaleStepSize)
            {
                itemScaling = false;
                itemScalingDone = true;
                anim.gameObject.transform.localScale = new Vector3(baseScale, baseScale, baseScale);
            }

        }
        else if (bombHitScaling)
        {
            // Bomb shrinking runs only while no wobble is active, and once the x scale reaches
            // zero the controller removes the node.
            scaleStepSize = Time.deltaTime * bombHitscalingRate;
            anim.gameObject.transform.localScale -= new Vector3(scaleStepSize, scaleStepSize, scaleStepSize);

            float curScale = anim.gameObject.transform.localScale.x;
            if (curScale <= 0)
            {
				GameController.current.RemoveZonsterFromScene(this);
            }
        }
    }
	
	public Transform GetTrans()
	{
		return trans;
	}
	
	protected void DoIdle()
	{
		anim.Pause();
	}
	
	protected void DoJump()
	{
		anim.Play(jumpAnimationName);
	}
	
	public void MakeUnconnectable()
	{
		isConnectionPossible = false;
	}
	
	protected void StopMovement()
	{
		gameObject.rigidbody.velocity = Vector3.zero;
		gameObject.rigidbody.angularVelocity = Vector3.zero;
	}
	
	protected void FormJointWithBoat()
	{
        StopMovement();

		// Parenting makes the node ride along with the paddle, and kinematic keeps physics from
		// moving it further.
		gameObject.transform.parent = catPaddle.transform;
		gameObject.rigidbody.isKinematic = true;
	}
	
	public bool GetConnectedToBoatStatus()
	{
		return isConnectedToBoat;
	}
	
	public bool DidTouchPile()
	{
		return touchedThePile;
	}
	
	public void StartHitByBombScaling()
	{
		// Repeat bomb hits are ignored once shrinking has started. The collider is turned off only
		// for non-kinematic bodies, so nodes on the paddle keep theirs.
		if (!bombHitScaling)
		{
		    bombHitScaling = true;
		    if (!gameObject.rigidbody.isKinematic)
		    {
		        gameObject.collider.enabled = false;
		    }
		}
		
	}
	
	protected void ConnectObjectsWithJoint(Collision collision)
    {
        // Both bodies are made non-kinematic while the joint is added, then each is restored to
        // its earlier state.
        bool remBool = rigidbody.isKinematic;
        bool remBoolOth = collision.gameObject.rigidbody.isKinematic;

        rigidbody.isKinematic = false;
        collision.gameObject.rigidbody.isKinematic = false;

		FixedJoint fj = gameObject.AddComponent<FixedJoint>();
        fj.connectedBody = collision.rigidbody;
        fj.breakForce = HARD_JOINT_VALUE;
        fj.breakTorque = HARD_JOINT_VALUE;

        rigidbody.isKinematic = remBool;
        collision.gameObject.rigidbody.isKinematic = remBoolOth;
    }
	
	public bool GetJointSolidifyStatus()
	{
		return jointsSolidified;
	}

    public int GetJointCount()
    {
        FixedJoint[] myFJoints = gameObject.GetComponents<FixedJoint>();

        return myFJoints.Length;
    }

    /// <summary>
    /// A joint lives on whichever body created it, so both sides are searched. Returns true if
    /// either holds a FixedJoint to the other.
    /// </summary>
    public bool DidTheyFormAJoint(ZonsterPhysicsNode otherZonster)
    {
        FixedJoint[] myFJoints = gameObject.GetComponents<FixedJoint>();

        if (myFJoints.Length > 0)
        {
            foreach (FixedJoint fj in myFJoints)
                if (fj.connectedBody == otherZonster.gameObject.rigidbody)
                    return true;
        }
        FixedJoint[] otherZonstersFJoints = otherZonster.gameObject.rigidbody.GetComponents<FixedJoint>();
        if (otherZonstersFJoints.Length > 0)
        {
            foreach (FixedJoint otherFj in otherZonstersFJoints)
                if (otherFj.connectedBody == gameObject.rigidbody)
                    return true;
        }
        return false;
    }

    /// <summary>
    /// If this node's only joint links to the other node, nothing is destroyed: both nodes become
    /// unconnectable and true is returned. Otherwise the matching joint is destroyed, only the
    /// other node becomes unconnectable, and false is returned. Joints held by the other node are
    /// not checked.
    /// </summary>
    public bool UnJointOther(ZonsterPhysicsNode otherZonster)
    {
        bool deadLastJoint = false;

        FixedJoint[] myFJoints = gameObject.GetComponents<FixedJoint>();

        if (myFJoints.Length > 0)
        {
            foreach (FixedJoint fj in myFJoints)
                if (fj.connectedBody == otherZonster.gameObject.rigidbody)
                {
                    if (myFJoints.Length == 1)
                    {
                        deadLastJoint = true;

                        otherZonster.MakeUnconnectable();
                        this.MakeUnconnectable();
                    }
                    else
                    {
                        otherZonster.MakeUnconnectable();
                        Destroy(fj);
                    }
                }
        }

        return deadLastJoint;
    }
	
	/// <summary>
	/// Destroys only the joints held on this object, so joints other nodes hold toward it remain.
	/// The node also becomes unconnectable.
	/// </summary>
	public void KillAllMyJoints()
	{
		FixedJoint[] myFJoints = gameObject.GetComponents<FixedJoint>();
		
		this.MakeUnconnectable();
		
		if(myFJoints.Length > 0){
			foreach(FixedJoint fj in myFJoints)
				Destroy(fj);
		}
    }

	public virtual void OnTriggerEnter(Collider other) 
	{
		 // The exit counts a miss before removal. The win margin advances the level only for a
		 // node that has landed, holds a joint and is still connectable.
		 if(other.gameObject.tag == "tag_Exit"){
			GameController.current.MissedZonster();
		 	GameController.current.RemoveZonsterFromScene(this);
		 }else if(other.gameObject.tag == "tag_WinMargin"){
		 	//just a tiny bit possible
            if(touchedThePile && jointsSolidified && isConnectionPossible){
				GameController.current.NextLevel();
            }
		 }
	}
	
	
	public virtual void OnCollisionEnter(Collision other){
		// Nodes already on the paddle or made unconnectable ignore all later collisions.
		if(isConnectedToBoat || !isConnectionPossible){
			return;
		}
	
        if(other.gameObject.tag == "tag_Paddle"){
			if (isConnectionPossible){
                
                DoIdle();
				FormJointWithBoat();
                isConnectedToBoat = true;
				jointsSolidified = true;
				
				// The wobble and landing sound happen only on the first contact with the pile.
				if(!touchedThePile && !itemScalingDone){
            		itemScaling = true;
        		}
				if(!touchedThePile){
					GameController.current.PlayZonsterLandSound();
				}
				touchedThePile = true;
				
				GameController.current.UpdateZonsterCountInHUD();
			}
			// Set even when no joint forms, so a later landing never starts the wobble; one already
			// started runs on while itemScaling holds.
			itemScalingDone = true;
			
        }else if(other.gameObject.tag == "tag_Zonster"){
	
			ZonsterPhysicsNode otherZonsterNode = other.gameObject.GetComponent<ZonsterPhysicsNode>();
			
			// Joins only onto a connectable node that is already on the pile, and only once per
			// pair.
			if (otherZonsterNode.isConnectionPossible && !DidTheyFormAJoint(otherZonsterNode) && otherZonsterNode.touchedThePile){
                
                StopMovement();
                DoIdle();
				ConnectObjectsWithJoint(other);
				jointsSolidified = true;
				
				if(!touchedThePile && !itemScalingDone){
            		itemScaling = true;
				}
				if(!touchedThePile){
					GameController.current.PlayZonsterLandSound();
				}
				touchedThePile = true;
				GameController.current.UpdateZonsterCountInHUD();
				
				//This is a crude way to make 2 zonsters win the game, but design decision was made to do this instead of making single, large, 4+ joints unbroken in the pile. Hack fix.
				if(trans.position.y >= CameraZoom.GameWinPileHeight()){
					GameController.current.NextLevel();
	            }
			}
			itemScalingDone = true;	        
        }
	}

    /// <summary>
    /// Started by name in Start, so a subclass override runs instead. After 0.1 to 0.2 s, a node
    /// still airborne asks the tag_GameAudio object to play the fly sound, and RequireReceiver
    /// makes Unity log an error if no component handles it.
    /// </summary>
    public virtual IEnumerator WaitForCrySound()
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f,0.2f));
        if (!touchedThePile)
        {
            GameObject go = GameObject.FindGameObjectWithTag("tag_GameAudio");
            go.SendMessage("GenerateFlySound", SendMessageOptions.RequireReceiver);
        }
    }
}

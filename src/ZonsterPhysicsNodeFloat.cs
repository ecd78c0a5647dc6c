/*
 * A node pushed sideways across the screen. Awake aims it away from the nearer side edge and adds
 * drag, a random constant horizontal force, a 90-degree roll and an audio source holding the fly
 * clip, which Start plays.
 */
using UnityEngine;
using System.Collections;

public class ZonsterPhysicsNodeFloat : ZonsterPhysicsNode
{
    private AudioSource asc;
	private float throwDirection = 1.0f;
	
	public AudioClip flySound;
	
    public override void Awake()
    {
        float distToWallFromTrans = Vector3.Distance(gameObject.transform.position, new Vector3(0.0f,gameObject.transform.position.y,gameObject.transform.position.z));
        float distToWallFromTransAlt = Vector3.Distance(gameObject.transform.position, new Vector3(CameraZoom.GetScreenWidth(),gameObject.transform.position.y,gameObject.transform.position.z));

        // For example, with width 20 and x 15, the node is 15 from the left edge and 5 from the
        // right, so the push goes left.
        if(distToWallFromTrans > distToWallFromTransAlt)
			throwDirection = -1.0f;
		
		gameObject.rigidbody.drag = 3.5f;

        ConstantForce cf = gameObject.AddComponent<ConstantForce>();
        cf.force = new Vector3(UnityEngine.Random.Range(500f, 5000f) * throwDirection, 0f, 0f);
		gameObject.transform.rotation = Quaternion.Euler(new Vector3 (0f, 0f, 90f));
		
		asc = gameObject.AddComponent<AudioSource>();
		asc.loop = false;
		asc.audio.volume = 0.2f;
		asc.audio.clip = flySound;
		
        base.Awake();
    }
	
	public override void Start(){

		base.Start();		
		// The sprite is mirrored for rightward flight.
		if(throwDirection > 0){
			anim.gameObject.transform.localScale = new Vector3(anim.gameObject.transform.localScale.x*-1, anim.gameObject.transform.localScale.y, anim.gameObject.transform.localScale.z);
		}
		
		asc.audio.Play();
	}
	
    /// <summary>
    /// Only waits, so the base fly sound never plays; this node plays its own clip in Start.
    /// </summary>
    public override IEnumerator WaitForCrySound()
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f,0.2f));
    }
}

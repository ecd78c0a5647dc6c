/*
 * Moves a skating figure across the top of the screen once Init sets its direction, turning four
 * wheel transforms with it. Init places it just outside one edge, and Update, idle until then,
 * advances it each frame until it passes a point beyond the opposite edge. It then calls
 * SkatingDone on the object tagged tag_GameController, destroys itself and restarts a
 * GameController counter; Start stops a counter when it appears.
 */
using UnityEngine;

public class Skating : MonoBehaviour
{
    tk2dSpriteAnimator anim;
    float directionFactor;
    Transform trans;
    float endPosition;
    float moveRate;
    public Transform skateWheel1;
    public Transform skateWheel2;
    public Transform skateWheel3;
    public Transform skateWheel4;
    GameObject gameCon;

    const float placementFromTop = 0.15f;   //Screen height by 0.15


    void Awake()
    {
        trans = gameObject.transform;
        directionFactor = 1f; //default direction
        anim = GetComponent<tk2dSpriteAnimator>();
    }

    void Start()
    {
        gameCon = GameObject.FindGameObjectWithTag("tag_GameController");
        GameController.current.StopCounterForEmilySkating();
    }

	bool bMoveing;
    void Update()
    {
		if(bMoveing)
		{
	        float moveValue = directionFactor * Time.deltaTime * moveRate;
	        trans.position += new Vector3(moveValue, 0f, 0f);
	        skateWheel1.Rotate(new Vector3(0f, 0f, -moveValue));
	        skateWheel2.Rotate(new Vector3(0f, 0f, -moveValue));
	        skateWheel3.Rotate(new Vector3(0f, 0f, -moveValue));
	        skateWheel4.Rotate(new Vector3(0f, 0f, -moveValue));

	        // Compares against the far end for the current direction, so the figure leaves the
	        // view entirely before cleanup.
	        if((directionFactor > 0 && trans.position.x > endPosition) || (directionFactor < 0 && trans.position.x < endPosition))
	        {
	            gameCon.SendMessage("SkatingDone", SendMessageOptions.RequireReceiver);
	            Destroy(gameObject);
	            GameController.current.StartCounterEmilyFinishSkating();
	        }
		}
    }

    public void Init(float dir)
    {
        Vector3 modelSize = collider.bounds.size;

        directionFactor = dir;
        if(directionFactor == 1f)
        {
            // Starts off the left edge with its top 15% of the screen height below the top edge;
            // Random.Range(1, 4) then picks frame 1, 2 or 3.
            trans.position = new Vector3(-modelSize.x / 2f, CameraZoom.GetScreenHeight() - CameraZoom.GetScreenHeight() * placementFromTop - modelSize.y / 2f, trans.position.z);
            anim.Stop();
            anim.SetFrame(Random.Range(1, 4));
            endPosition = CameraZoom.GetScreenWidth() + 2f * modelSize.x;
        }
        else if(directionFactor == -1f)
        {
            trans.position = new Vector3(CameraZoom.GetScreenWidth() + modelSize.x / 2f, CameraZoom.GetScreenHeight() - CameraZoom.GetScreenHeight() * placementFromTop - modelSize.y / 2f, trans.position.z);
            // Mirroring the x scale makes the sprite face left.
            anim.gameObject.transform.localScale = new Vector3(anim.gameObject.transform.localScale.x * -1, anim.gameObject.transform.localScale.y, anim.gameObject.transform.localScale.z);
            anim.Stop();
            anim.SetFrame(Random.Range(1, 4));
            endPosition = -2f * modelSize.x;
        }
        
        // The rate is set so that crossing the width plus the figure's size takes 2 s. With width
        // 10 and size 1 that is 5.5 units/s, and the full run to two sizes past the edge takes
        // about 2.3 s.
        float time = 2f;
        float distance = CameraZoom.GetScreenWidth() + modelSize.x;
        moveRate = distance / time;
		
		bMoveing = true;
    }
}

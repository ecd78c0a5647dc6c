/*
 * Moves the board sideways each frame from the device's tilt while the game runs, keeps it between
 * x = 0 and the screen width taken from CameraZoom, and spins the four wheel transforms by the
 * same step. Start centres it, reads the level speed factor and picks the sticker frame.
 * SetPaddleTypeSpeed supplies a second factor in every step, and until it is called that factor is
 * 0, so the board does not move.
 */
using UnityEngine;
 
[RequireComponent (typeof(AudioSource))]
public class BoatMovement : MonoBehaviour
{
	#region UNITY_PROPERTIES
	private Transform trans;
	private float initialMovingSpeed = 600f;
	private float movingSpeed = 200.0f;
	private float moveInput;
	private float lastXPosition;
	private float boatXVelocity;
	private float possibleBoatXVelocity;
  	private float fLLimit;
	private float fRLimit;
	private float paddleTypeSpeedFactor;
	
	public Transform skateWheel1;
	public Transform skateWheel2;
	public Transform skateWheel3;
	public Transform skateWheel4;
	private float lastMoveInput;
	#endregion
	
	
	#region SELF_DATA
	/**** Boat movement props ****/
	private float levelMovingSpeedFactor = 1;
	
	// sticker
	public tk2dSpriteAnimator sticker;
	public int initialStickerId;
	#endregion
	
	
	void Start()
	{
		// The y of 0.8 times the collider's height puts the board just above the bottom of the
		// screen, which is y = 0 once the camera is centred.
		gameObject.transform.position = new Vector3(CameraZoom.GetScreenWidth() / 2.0f, gameObject.collider.bounds.size.y * 0.8f, gameObject.transform.position.z);
		movingSpeed = initialMovingSpeed;
		fLLimit = 0;
		fRLimit = CameraZoom.GetScreenWidth();
		trans = gameObject.transform;
		lastXPosition = trans.position.x;
		levelMovingSpeedFactor = GameDataManager.current.GetPaddleSpeed();
		
		lastMoveInput = 0;
		
		SetSticker();
	}


	/// <summary>
	/// A saved sticker ID wins; -1 means none is saved, so initialStickerId is used, and if that is
	/// also -1 the sticker renderer is hidden.
	/// </summary>
	private void SetSticker()
	{
		int skateBoardStickerId = GameDataManager.current.CurrentSkateboardStickerID();
		
		if (skateBoardStickerId == -1)
		{
			if (initialStickerId == -1)
			{
				sticker.GetComponent<Renderer>().enabled = false;
			} else {
				sticker.SetFrame(initialStickerId);
			}
		} else {
			sticker.SetFrame( skateBoardStickerId);
		}
	}
	
	
	public void SetPaddleTypeSpeed(float speedFact)
	{
		paddleTypeSpeedFactor = speedFact;
	}


	void Update ()
	{	
		if (GameStatusManager.current.IsGameRunning())	
		{			
			moveInput = Input.GetAxis("Horizontal") * Time.deltaTime * movingSpeed;
			float accelerationX = Input.acceleration.x;
			// This replaces the keyboard value from the line above. For example, tilt 0.5,
			// deltaTime 0.02, speed 600 and both factors 1 give 0.5 × 0.02 × 600 × 4 = 24 units
			// this frame.
			moveInput = accelerationX * Time.deltaTime * movingSpeed * 4.0f  * levelMovingSpeedFactor * paddleTypeSpeedFactor ; 
			trans.position += new Vector3(moveInput, 0, 0);
			
			// The velocity is measured before the clamp below, so a frame that pushes past an edge
			// counts the full move.
			boatXVelocity = (trans.position.x - lastXPosition) / Time.deltaTime;
	 		lastXPosition = trans.position.x; 
			
			// At or past an edge the position is clamped, and the wheels stay still for that
			// frame.
			if ((trans.position.x <= fLLimit) || (trans.position.x >= fRLimit))
			{	
				float safeMove = Mathf.Clamp(trans.position.x, fLLimit, fRLimit);
				transform.position = new Vector3(safeMove, trans.position.y, trans.position.z);
			} else {
				skateWheel1.Rotate(new Vector3(0, 0, -moveInput));
				skateWheel2.Rotate(new Vector3(0, 0, -moveInput));
				skateWheel3.Rotate(new Vector3(0, 0, -moveInput));
				skateWheel4.Rotate(new Vector3(0, 0, -moveInput));
				lastMoveInput = moveInput;
			}
		}	
	}
}

/*
 * Runs one level and is reached by other scripts through the static current, set in Awake so it
 * exists before any Start runs. Awake loads the level number, level limit and treat count from
 * GameDataManager. Start spawns the chosen paddle and calls StartGame, which sets gravity and
 * shows the background before the top cats are placed and the status becomes Running. During play
 * it keeps the zonster list, counts settled stack members, tracks treats, misses and level time,
 * and on NextLevel or a final miss saves treats and reports the outcome to GameStatusManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class GameController : MonoBehaviour {
	
	public static GameController current;
	
	public BackgroundController backController;
	
	public int gameLevel = 1;
	private int maxLevels = 50;
	
	public GameObject topCatManager;
	
	private List<LevelData> arrLevelData = new List<LevelData>();
	
	public const float GAME_GRAVITY = -100f;
	
	public const float GAME_PLANE_Z = 300f;
	public const float TOP_CAT_Z = 380f;
	
	public int lastDecoIndex;
	public bool replayingLevel = false;
	
	private const float btnWidth = 200f;
	public int cheatValue;
	
	public GameObject[] throwObjects;
	public GameObject mysteryBox;
	
	/// <summary>
	/// Zonsters registered through AddZonsterNode; the stack count and HUD count come from this
	/// list.
	/// </summary>
	private List<ZonsterPhysicsNode> zonsterNodes;
	
	public GameObject bomb;
	
	public bool touchActive = false;
	
	private int numberOfMissesForLevel;
	private int numberOfCatTreats;
	
	private float levelStartTime;
	private float levelDuration;
	private bool levelTimeCounterOn = true;
	
	public HUD gameHud;
	
	public GameObject[] playerPaddles;
	public float[] paddleSpeedFactors;
	
	public GameSoundManager soundManager;
	public const float movingZPlane = 300f;

	private int updatedZonsterCount = 0;
	
	// Use this for initialization
	void Awake () {
		current = this;
		
		zonsterNodes = new List<ZonsterPhysicsNode>();
		
		touchActive = true;
		levelTimeCounterOn = true;
		
		gameLevel = GameDataManager.current.CurrentGameLevel();
		maxLevels = GameDataManager.current.GetMaxLevels();
		
		numberOfCatTreats = GameDataManager.current.PlayerCatTreats();
	
	}
	
	void Start()
	{
		GameStatusManager.current.gamePlayed = true;
		levelStartTime = Time.timeSinceLevelLoad;
		
		SetPlayerPaddle();
		
		// Lower background music volume of main menu
		MenuMusic.current.VolumeDown();
		
		StartGame();
		
	}
	
	private void SetPlayerPaddle()
	{
		// The paddle prefab and its speed factor share one index into playerPaddles and
		// paddleSpeedFactors; the paddle spawns at the top center of the screen on the moving
		// plane.
		GameObject tempPaddle = (GameObject)Instantiate(playerPaddles[GameDataManager.current.GetCurrentPlayerPaddleIndex()], new Vector3(CameraZoom.GetScreenWidth()/2, CameraZoom.GetScreenHeight(), GameController.movingZPlane), Quaternion.identity);
		
		BoatMovement tempBoatMovement = tempPaddle.GetComponent<BoatMovement>();
		
		tempBoatMovement.SetPaddleTypeSpeed(paddleSpeedFactors[GameDataManager.current.GetCurrentPlayerPaddleIndex()]);
		
		
	}
	
	public void DroupBomb(Vector3 bombInitLocation)
	{
		GameObject tempBomb = (GameObject)GameObject.Instantiate(bomb, bombInitLocation, Quaternion.identity);
		// Lowers the bomb by half its collider height, so a collider centered on the pivot has its
		// top at the given point.
		tempBomb.transform.position -= new Vector3(0f, tempBomb.collider.bounds.size.y/2, 0f);
	}

	/*
	 * Zonster nodes maintenance
	 */
	public List<ZonsterPhysicsNode> GetGameZonsters()
	{
		return zonsterNodes;
	}
	
	public void AddZonsterNode(ZonsterPhysicsNode node)
	{
		zonsterNodes.Add(node);
	}

	public void RemoveZonsterFromScene(ZonsterPhysicsNode node)
	{
		zonsterNodes.Remove(node);
		Destroy(node.gameObject);
		UpdateZonsterCountInHUD();
	}
	
	/// <summary>
	/// Unlike RemoveZonsterFromScene, this does not refresh the HUD count.
	/// </summary>
	public void RemoveZonsterListFromScene(List<ZonsterPhysicsNode> lst)
	{
		foreach(ZonsterPhysicsNode node in lst)
		{
			zonsterNodes.Remove(node);
			Destroy(node.gameObject);
		}
	}
	
	public float GetZonsterCount()
	{
		return zonsterNodes.Count();
	}

	public void UpdateZonsterCountInHUD()
	{
		gameHud.SetZonsterCount(NumberOfZonstersInStack());
	}
	
	public int NumberOfZonstersInStack()

	{
		// A zonster counts as stacked only when it can connect, has touched the pile and its
		// joints have solidified; the result is also cached in updatedZonsterCount.
		IEnumerable<ZonsterPhysicsNode> result = from p in zonsterNodes
								where p.isConnectionPossible && p.touchedThePile && p.jointsSolidified
								select p;
		
		
		updatedZonsterCount = result.Count();
		return updatedZonsterCount;
	}
	
	public void UpdateCatTreatCountInHUD()
	{
		gameHud.SetCatTreatCount(numberOfCatTreats);
	}
	
	
	
	
	public void CatTreatUsed()
	{
		// The treat count never drops below zero.
		if(numberOfCatTreats > 0)
		{
			numberOfCatTreats--;
			UpdateCatTreatCountInHUD();
		}
	}
	
	public int CurrentCatTreats()
	{
		return numberOfCatTreats;
	}
	
	/// <summary>
	/// Treats are saved and achievements calculated before the scene changes, because LoadLevel
	/// discards this object. A level is finished once: later calls find the status changed.
	/// </summary>
	public void NextLevel()
	{
		if(GameStatusManager.current.GetGameStatus() != GameStatus.Running) return;
		GameStatusManager.current.jackpotPlayed = false;
		
		
		int zonstersInStack = NumberOfZonstersInStack();			
		int catTreatsInStack = GetCatTreatsInStack();
		
		GameDataManager.current.SetNewCatTreatCount(numberOfCatTreats);
		GameStatusManager.current.starDisplayInfo = GameDataManager.current.CalculateLevelCompleteAchievements(levelDuration, zonstersInStack,  catTreatsInStack, out GameStatusManager.current.numberOfCatTreatsWonInStack, out GameStatusManager.current.unlockedStickerID);
		
		// Past the last level the game is over and no scene is loaded; otherwise a statistics
		// screenshot is taken, the data manager advances and the transition scene loads.
		if(gameLevel+1 > maxLevels)
		{
			GameStatusManager.current.SetGameStatus(GameStatus.GameOver);
			
		}
		else
		{
			
			if(gameLevel == maxLevels)
			{
				GameStatusManager.current.playingLastLevel = true;
			}
			else
			{
				GameStatusManager.current.playingLastLevel = false;
			}
			
			Application.CaptureScreenshot(GameStatusManager.SCREENSHOT_FILENAME_STATISTICS);
			GameStatusManager.current.SetGameStatus(GameStatus.LevelTransition);
			GameDataManager.current.GoToNextLevel();
			
			Application.LoadLevel("LevelTransition");
		}
		
		
		
	}
	
	
	
	public void StartGame()
	{
		zonsterNodes.Clear();
		updatedZonsterCount = 0;
		touchActive = true;
		SetNumberOfMissesForLevel();
		
		// GAME_GRAVITY scaled by the level factor; with a factor of 1, gravity is 100 units per
		// second squared downward, the g that SpawnChild reads back.
		Physics.gravity = new Vector3(0f, GAME_GRAVITY * GameDataManager.current.GameGravityFactor(), 0f);
		
		// From NextLevel the cats wait for BackgroundScrollFinish after the scroll; on Replay they
		// are placed at once; any other status sets only gravity, misses and the cleared list.
		if(GameStatusManager.current.GetGameStatus() == GameStatus.NextLevel)
		{
			GameStatusManager.current.SetGameStatus(GameStatus.BackgroundScrolling);
			backController.ScrollToNextLevel();
		}
		else if(GameStatusManager.current.GetGameStatus() == GameStatus.Replay)
		{
			backController.DisplayLevelBackground();
			topCatManager.SendMessage("PlaceTopCats", SendMessageOptions.DontRequireReceiver);
			GameStatusManager.current.SetGameStatus(GameStatus.Running);
		}
			
	}
	
	public void BackgroundScrollFinish()
	{
		GameStatusManager.current.SetGameStatus(GameStatus.Running);
		topCatManager.SendMessage("PlaceTopCats", SendMessageOptions.DontRequireReceiver);
	}

	
	public void SaveCatTreatsBeforeGoingToHomeFromGame()
	{
		GameDataManager.current.SetNewCatTreatCount(numberOfCatTreats);
	}
	
	
	private int GetCatTreatsInStack()
	{
		// Searches every ZonsterPhysicsNode in the scene rather than zonsterNodes, counting opened
		// mystery boxes that held a treat and meet the same three stack conditions.
		List<ZonsterPhysicsNode> myList = new List<ZonsterPhysicsNode>((ZonsterPhysicsNode[])FindObjectsOfType(typeof (ZonsterPhysicsNode)));
			
		IEnumerable<ZonsterPhysicsNode> result1 = from p in myList
									where p.initialNodeType == ZonsterNodeType.MisteryBox &&
									p.GetSecondaryNodeType() == ZonsterNodeType.CatTreat &&
									p.BoxOpendStatus() && 
									p.isConnectionPossible && p.touchedThePile && p.jointsSolidified
									select p;
		
		if(result1.Count() > 0)
		{
			return result1.Count();
		}
		else
		{
			return 0;
		}
	}
	
	private void RemoveCatsAndZonsters()
	{
		GameObject[] myArr = GameObject.FindGameObjectsWithTag("tag_TopCat");
		foreach(GameObject temp in myArr)
		{
			Destroy(temp);
		}
		myArr = GameObject.FindGameObjectsWithTag("tag_Zonster");
		foreach(GameObject temp in myArr)
		{
			Destroy(temp);
		}
	}
	
	public void StopCounterForEmilySkating()
	{
		levelTimeCounterOn = false;
		gameHud.ShowTakingBreakMessage();
	}
	
	public void StartCounterEmilyFinishSkating()
	{
		levelTimeCounterOn = true;
		gameHud.HideTakingBreakMessage();
	}
	
	public float CurrentLevelDuration()
	{
		return levelDuration;
	}
	
	void Update()
	{
		if(levelTimeCounterOn)
		{
			// Level time grows only while the counter is on; the break methods above switch it off
			// and on, and NextLevel passes the total to the achievement calculation.
			levelDuration += Time.deltaTime;
		}
	}
	
	public static void DrawMarker(Vector3 location)
	{
		GameObject point = GameObject.CreatePrimitive( PrimitiveType.Sphere );			
		point.transform.position = location;
		point.transform.localScale = new Vector3( 20f,20f,20f );
		// With its collider off, the marker cannot touch any physics object.
		point.transform.collider.enabled = false;
		point.name = "marker_" + Random.Range( 1, 100000 );

		Color color = new Color( Random.Range( 0.0f, 1.0f ), Random.Range( 0.0f, 1.0f ), Random.Range( 0.0f, 1.0f ), 1f );

		point.renderer.material.color = color;
	}
	
	public void SetNumberOfMissesForLevel()
	{
		numberOfMissesForLevel = GameDataManager.current.NumberOfMissesAllowedForLevel();
		
		gameHud.SetZonsterMissesCount(numberOfMissesForLevel, false);
	}
	
	public int GetNumberOfMissesForLevel()
	{
		return numberOfMissesForLevel;
	}
	
	
	public void MissedZonster()
	{
		numberOfMissesForLevel--;
		
		
		gameHud.SetZonsterMissesCount(numberOfMissesForLevel, true);
		
		soundManager.PlayMissSounds();
		
		// At zero or below, each further miss saves treats and sets Loose again.
		if(numberOfMissesForLevel <= 0)
		{
			GameDataManager.current.SetNewCatTreatCount(numberOfCatTreats);
			GameStatusManager.current.SetGameStatus(GameStatus.Loose);
		}
	}

	public void PlayZonsterLandSound()
	{
		soundManager.PlayHitSounds();
	}
	
	public void GamePaused()
	{
		GameObject[] topCats = GameObject.FindGameObjectsWithTag("tag_TopCat");
		
		foreach(GameObject cat in topCats)
		{
			// RequireReceiver makes Unity log an error for any tagged cat without a PauseCatAudio
			// method.
			cat.SendMessage("PauseCatAudio", SendMessageOptions.RequireReceiver);
		}
		
	}
	
	public void GameResumed()
	{
		GameObject[] topCats = GameObject.FindGameObjectsWithTag("tag_TopCat");
		
		foreach(GameObject cat in topCats)
		{
			cat.SendMessage("RestartCatAudio", SendMessageOptions.RequireReceiver);
		}
	}
	
	public void SpawnZonstersMidAir(ZonsterPhysicsNode parentObj, int zonsterCount, float moveDirection, GameObject childObj)
	{
		Vector3 tempLocation = parentObj.transform.position;
		
		StartCoroutine(SpawnChild( tempLocation, moveDirection, childObj, zonsterCount));
	}
	
	/// <summary>
	/// Throws one copy of throwObj from pos on a parabola that peaks a random height h1 above it
	/// and lands on y=0 after a random horizontal distance kept within the screen, then after 0.2
	/// seconds repeats with one fewer. The first throw is unconditional, so a count of zero still
	/// spawns one child.
	/// </summary>
	IEnumerator SpawnChild( Vector3 pos, float throwDirection, GameObject throwObj, int remainingCount)
	{
		Quaternion ang = Quaternion.Euler(0,0,Random.Range(0,360));
		
		GameObject child =  (GameObject) Instantiate(throwObj, new Vector3(pos.x,pos.y,GameController.movingZPlane), ang);
		
		Vector3 gravityVector = Physics.gravity;
		float g = gravityVector.magnitude;
		float h1 = Random.Range(pos.y, CameraZoom.GetScreenHeight())-pos.y;
		float h2 = pos.y;
		float flightDistance = 0f;
		// A positive direction throws right, bounded by the screen width; otherwise left, bounded
		// by x=0. The direction value also multiplies vX.
		if(throwDirection > 0)
		{
			flightDistance = Random.Range(0f, CameraZoom.GetScreenWidth()-pos.x);
		}
		else
		{
			flightDistance = Random.Range(0f, pos.x);
		}
		
		// vY gives an apex h1 above pos; tY1 is the rise and tY2 the fall from the apex to y=0, so
		// vX covers flightDistance over the whole flight. With g=100, pos.y=200, h1=50,
		// flightDistance 300: vY=100, tY1=1, tY2≈2.236, vX≈92.7.
		float vY = Mathf.Sqrt(2 * g * h1);
		
		float tY1 = Mathf.Sqrt(2 * h1/g);
		float tY2 = Mathf.Sqrt(2 * (h1+h2)/g);
		
		float vX = (throwDirection * flightDistance) / (tY1 + tY2);
		
		child.rigidbody.velocity = new Vector3(vX, vY, 0f);
		
		yield return new WaitForSeconds(0.2f);
		
		if(remainingCount-1 > 0)
		{
			StartCoroutine(SpawnChild( pos, throwDirection, throwObj, (remainingCount-1)));
		}
	}
	
}

/*
 * Flags the game as played on start. Clicking the haunted house hides the buttons, shows the cat
 * animation, then loads the Game scene by name.
 */
using UnityEngine;

public class CampaignSelectUI : MonoBehaviour {

	public GameObject catAnimation;
	public GameObject buttons;
	AsyncOperation async = null;

	public CampaignSelectUI()
	{
	}

	void Start ()
	{
		GameStatusManager.current.gamePlayed = true;
	}

	void Update ()
	{
		// We try to catch the progression of
		// the preloading of Game.
		if(async != null)
		{
			print(async.progress);
		}
	}

	public void HauntedHouseClicked()
	{
		ToggleCatAnimation();
		Application.LoadLevel("Game");
	}

	void ToggleCatAnimation()
	{
		NGUITools.SetActive(buttons, false);
		NGUITools.SetActive(catAnimation, true);
	}
}

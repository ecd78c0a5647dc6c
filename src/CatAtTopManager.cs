/*
 * Spawns the configured number of top cats, cycling through the topCats prefabs, and places them
 * just beyond the screen edges, alternating left and right. Each side keeps its own edge, pushed
 * outward by each placed cat's collider width, so cats on one side sit side by side.
 */
using UnityEngine;

public class CatAtTopManager : MonoBehaviour {
	
	public GameObject[] topCats;
	private float catYPositionShiftPercentage = 0.5f;
	
	// Use this for initialization
	void Start () {
	}
	
	public void PlaceTopCats(){
		int numCats = GameDataManager.current.NumberOfTopCats();
		int numTopCats = topCats.Length;
		float sideModifier = 1; //1 == left, -1 == right
		float leftStart = 0;
		float rightStart = CameraZoom.GetScreenWidth();
		int currentTopCatIndex = 0;
		// With no prefabs nothing is spawned.
		if (numTopCats > 0) {
			// A 1% screen-width margin: width 20 gives 0.2, so the left edge starts at -0.2 and
			// the right at 20.2.
			float modifier = rightStart / 100;
			leftStart -= modifier;
			rightStart += modifier;
			for (int i = 0; i < numCats; i++) {
				GameObject catInstance = (GameObject) Instantiate (topCats[currentTopCatIndex], new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
				Vector3 position;
				if (sideModifier > 0) {
					// Y is the win-pile height plus half the collider height; cat 0 goes left at
					// -0.2 - w, cat 1 right at 20.2 + w, cat 2 left at -0.2 - 2w.
					position = new Vector3(leftStart - catInstance.transform.collider.bounds.size.x, CameraZoom.GameWinPileHeight() + catInstance.transform.collider.bounds.size.y * catYPositionShiftPercentage,  GameController.TOP_CAT_Z);
					leftStart -= catInstance.transform.collider.bounds.size.x;
				}
				else {
					position = new Vector3(rightStart + catInstance.transform.collider.bounds.size.x, CameraZoom.GameWinPileHeight() + catInstance.transform.collider.bounds.size.y * catYPositionShiftPercentage,  GameController.TOP_CAT_Z);
					rightStart += catInstance.transform.collider.bounds.size.x;
				}
				sideModifier = sideModifier * -1;
				catInstance.transform.position = position;
				currentTopCatIndex++;
				// Wrapping lets more cats than prefabs reuse prefabs from the start.
				if (currentTopCatIndex >= numTopCats) {
					currentTopCatIndex = 0;	
				}
			}
			
		}
	}
}

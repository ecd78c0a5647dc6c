using UnityEngine;


/// <summary>
/// Plain tuning record with no logic; min and max pairs are expected to hold min no greater than
/// max.
/// </summary>
public class LevelData {
	
	public int maxZonstersPerLevel;   // Max Zonsters there could be in a level (zonset throw sequence)
	public float gravityFactor;	      // Gravity to be applied at 1st throw
	public float zonsterThrowMinInterval;
	public float zonsterThrowMaxInterval;
	public float zonsterThrowSequenceMinTime;
	public float zonsterThorwSequenceMaxTime;
	public float catActionChangeMinTime;
	public float catActionChangeMaxTime;
	/// <summary>
	/// Read as a probability, so values outside 0 to 1 behave as never or always.
	/// </summary>
	public float catAttackPossibility;    // Possibility between 0.0f - 1.0f that the cat will generate an attack action
	public float catMovingSpeed;
	public int minimumSkullSwings;
	public int maximumSkullSwings;
	public float catWakupTimeMin;
	public float catWaleupTimeMax;
	public int numberOfCats;
	public int numberOfMisses;
	public float paddleSpeed;

    public int levelCompleteAchievementCatTreatCount;

    /// <summary>
    /// Reaching this catch count earns an extra star and the treat count on the next field.
    /// </summary>
    public int levelCompleteZonsterCount;    // <---------------Catch this many for additional star.

    // <------------------------------- And award cat treats
    public int levelCompleteZonsterAchievementCatTreatCount;	

    public float levelCompleteTime;
    public int numberOfZonstersCaughtWithinTime;
    public int levelCompleteWithinTimeAchievementCatTreatCount;
	
	public int zonsterArrayMaxIndex;
	
	public float mysteryBoxProbability;
	public float eightBallProbability;
	
	public int haveSpiders;
	public float spiderAttackMinTime;
	public float spiderAttackMaxTime;
	/// <summary>
	/// Stored as an int, unlike the float probabilities above, so its scale differs from them.
	/// </summary>
	public int spiderAttackProbability;
	
	public int minSpiderWarningMoves;
	public int maxSpiderWarningMoves;
	
	
}

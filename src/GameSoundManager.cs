/*
 * Plays the level's looping background music and short effects. Start adds two audio sources,
 * picks the music track from the current level and plays it unless StopBackgroundMusic has already
 * run; effects go through the second source at fixed volumes. Pause and restart respect the
 * stopped flag, and ReduceVolumeToGoToStatisticsScene makes Update fade the music to silence.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class GameSoundManager : MonoBehaviour {
	
	public AudioClip[] easyLevelSounds;
	public AudioClip[] midLevelSounds;
	public AudioClip[] hardLevelSounds;
	
	AudioSource baseAudioSource;
	
	AudioSource otherAudioSource;
	
	public AudioClip[] catchSounds;
	public AudioClip[] zonsterMissSounds;
	public AudioClip[] zonsterFlySounds;
	
	private int numberOfMisses;
	private int level;
	
	private bool bReduceVolume = false;
	private float timeToReduceVolume;
	private float timeTimeVolumeGoDown;
	
	/// <summary>
	/// Base music volume; the fade in Update is measured against it.
	/// </summary>
	const float volume = 0.05f;
	
	private bool backgroundMusicStopped = false;
	
	public AudioClip levelLostSound;
	public AudioClip gameWonSound;
	
	void Start()
	{
		// Two added sources: one loops the music and one plays effects, so effects never cut the
		// music. The music starts unless the HUD's Start has already stopped it.
		baseAudioSource =  gameObject.AddComponent<AudioSource>();
		
		baseAudioSource.clip = CalculateGameMusicClip();
		
		baseAudioSource.pitch = 1.0f;
		baseAudioSource.volume = volume;
		baseAudioSource.loop = true;
		if(!backgroundMusicStopped)
		{
			baseAudioSource.Play();
		}
		
		
		numberOfMisses = GameDataManager.current.GetLevelData(GameController.current.gameLevel).numberOfMisses;
		
		bReduceVolume = false;
		
		otherAudioSource = gameObject.AddComponent<AudioSource>();
	}
	
	AudioClip CalculateGameMusicClip()
	{
		int level = GameDataManager.current.CurrentGameLevel();
		
		// Tracks repeat every 18 levels, a remainder of 0 read as 18. Within each band of six
		// levels, pairs of levels share a track, so each array needs three clips. Level 23 gives
		// 5, easy index (5-1)/2 = 2; level 36 gives 18, hard index 2.
		int levelMod18 = level % 18;
		
		if(levelMod18 == 0)
		{
			levelMod18 = 18;
		}
				
		if(levelMod18 <= 6 )
		{
			int tempIndex = (levelMod18-1)/2;
			return easyLevelSounds[tempIndex];
		}
		else if (levelMod18 <= 12)
		{
			int tempIndex = (levelMod18-6-1)/2;
			return midLevelSounds[tempIndex];
		}
		else
		{
			int tempIndex = (levelMod18-12-1)/2;
			return hardLevelSounds[tempIndex];
		}
	}
	
	public void PauseBackgroundMusic()
	{
		if(!backgroundMusicStopped)
		{
			baseAudioSource.Pause();
		}
	}
	
	public void RestartBackgroundMusic()
	{
		if(!backgroundMusicStopped)
		{
			baseAudioSource.Play();
		}
	}
	
	public void ReduceVolumeToGoToStatisticsScene(float remainingTime)
	{
		bReduceVolume = true;
	
		// This value becomes the divisor of the per-frame fade step in Update, which grows with the
		// time since this call.
		timeToReduceVolume = remainingTime*100;
		timeTimeVolumeGoDown = Time.realtimeSinceStartup;
		
		
	}
	
	public void IncreasePitchBecauseLastZonsterNow()
	{
		baseAudioSource.pitch = 1.02f;
	}
	
	

	
	void Update () {
		if(bReduceVolume)
		{
			// The step grows with the time since the fade began, so the fade speeds up. With
			// remainingTime 2 the divisor is 200, and one second in, each frame removes 0.05*1/200
			// = 0.00025.
			baseAudioSource.volume -= (Time.realtimeSinceStartup - timeTimeVolumeGoDown)*volume/timeToReduceVolume;
			if(baseAudioSource.volume <= 0)
			{
				baseAudioSource.volume = 0;
				bReduceVolume = false;
			}
		}
	}
	
	public void PlayHitSounds()
	{
		
		// Random.Range with ints excludes the upper bound, so the index always falls inside the
		// array.
		otherAudioSource.PlayOneShot(catchSounds[Random.Range(0, catchSounds.Length)], 0.2f);
	}
	
	public void PlayMissSounds()
	{
		otherAudioSource.PlayOneShot(zonsterMissSounds[Random.Range(0, zonsterMissSounds.Length)], 0.5f);
	}
	
	public void StopBackgroundMusic()
	{
		backgroundMusicStopped = true;
		// Before Start there is no music source yet, and the flag keeps Start from playing.
		if(baseAudioSource) baseAudioSource.Stop();
	}
	
	public void StartBackgroundMuisc()
	{
		backgroundMusicStopped = false;
		baseAudioSource.Play();
	}
	
	public void GenerateFlySound()
	{
		if(!otherAudioSource.isPlaying)
		{
			otherAudioSource.PlayOneShot(zonsterFlySounds[Random.Range(0, zonsterFlySounds.Length)], 0.2f);
		}
	}

	public void PlayLevelLostSound()
	{
		otherAudioSource.PlayOneShot(levelLostSound, 0.2f);
	}
	
	public void PlayGameWonSound()
	{
		otherAudioSource.PlayOneShot(gameWonSound, 0.2f);
	}
}

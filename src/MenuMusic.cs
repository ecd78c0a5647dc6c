/*
 * Keeps one menu music player alive across scenes. It loops a clip at a fixed full volume, and
 * Update fades that volume down to a pause or back up to full after VolumeDown or VolumeUp sets
 * the state.
 */
using UnityEngine;

[RequireComponent (typeof (AudioSource))]
public class MenuMusic : MonoBehaviour {
	private enum MenuMusicVolumeStatus{
		NORMAL,VOLUME_DOWN,VOLUME_UP,MUTE
	}
		
	const float fullVolume=0.05f;
	/// <summary>
	/// The fade rate is in volume units per second. From 0.05, a full fade takes about 0.0625
	/// seconds.
	/// </summary>
	const float volumeFactor=0.8f;

	public static  MenuMusic current;
	
	public AudioClip menuMusic;
	public float currentVolume;
	private MenuMusicVolumeStatus volumeStatus;
	
	void Awake () {
		// A copy created by reloading a scene destroys itself, which keeps the first player and
		// its playback.
		if ((current != null) && (current != this)) {
			Destroy(this.gameObject);
		}else{
			DontDestroyOnLoad(this.gameObject);
			current=this;
			
			current.audio.clip=menuMusic;
			current.audio.loop=true;
			current.audio.volume=fullVolume;
			current.audio.Play();
			
			current.currentVolume=fullVolume;
			current.volumeStatus=MenuMusicVolumeStatus.NORMAL;
		}
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if(volumeStatus==MenuMusicVolumeStatus.VOLUME_DOWN){
			currentVolume-=Time.deltaTime*volumeFactor;
			// At zero the audio pauses, and VolumeUp calls Play to resume it.
			if(currentVolume<=0){
				volumeStatus=MenuMusicVolumeStatus.MUTE;
				currentVolume=0;
				audio.Pause();
			}
			audio.volume=currentVolume;
		}else if(volumeStatus==MenuMusicVolumeStatus.VOLUME_UP){
			currentVolume+=Time.deltaTime*volumeFactor;
			if(currentVolume>=fullVolume){
				volumeStatus=MenuMusicVolumeStatus.NORMAL;
				currentVolume=fullVolume;
			}
			audio.volume=currentVolume;
		}
	}
	
	public void PlayMenuMusic(){
		audio.Play();
	}
	
	public void VolumeDown(){
		// A fade-out is accepted only at full volume, so a request made during a fade-in is
		// ignored.
		if(currentVolume>=fullVolume){
			volumeStatus=MenuMusicVolumeStatus.VOLUME_DOWN;
		}
	}
	
	public void VolumeUp(){
		if(currentVolume<fullVolume){
			audio.Play();
			volumeStatus=MenuMusicVolumeStatus.VOLUME_UP;
		}
	}
	
	
}

// Stand-in for 2D Toolkit, the sprite library: sprites keep their state, and the animator plays
// named clips from its library on the frame clock, reporting frames that carry an event.
using System;
using UnityEngine;

public class tk2dSpriteAnimationFrame
{
	public string eventInfo = "";
}

public class tk2dSpriteAnimationClip
{
	public string name;
	public float fps = 10f;
	public bool loop;
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
	public tk2dSpriteAnimationFrame GetFrame(int frame) { return frames[frame]; }
}

// A clip library, shared by the prefabs that use it.
public class tk2dSpriteAnimation : UnityEngine.Object
{
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];
}

public class tk2dSprite : MonoBehaviour
{
	// One texel to one unit under the game's orthographic camera: the scale's size becomes 1.
	public void MakePixelPerfect()
	{
		Vector3 s = transform.localScale;
		transform.localScale = new Vector3(s.x < 0 ? -1 : 1, s.y < 0 ? -1 : 1, s.z < 0 ? -1 : 1);
	}
}

public class tk2dAnimatedSprite : tk2dSprite { }

public class tk2dSpriteAnimator : MonoBehaviour
{
	public tk2dSpriteAnimation Library;
	public string defaultClip;
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;
	tk2dSpriteAnimationClip clip;
	float time;
	int frame = -1, entered = -1;
	bool playing;

	public string CurrentClipName { get { return clip == null ? "" : clip.name; } }
	public int CurrentFrame { get { return frame; } }

	void Start() { if (!string.IsNullOrEmpty(defaultClip) && clip == null) Play(defaultClip); }

	public void Play(string name)
	{
		clip = Array.Find(Library.clips, c => c.name == name);
		if (clip == null) Debug.LogError("tk2dSpriteAnimator: no clip " + name);
		time = 0;
		frame = entered = -1;
		playing = clip != null;
	}

	public void Stop() { playing = false; }
	public void Pause() { playing = false; }
	public void SetFrame(int newFrame) { frame = newFrame; }

	void Update()
	{
		if (!playing) return;
		time += Time.deltaTime * clip.fps;
		tk2dSpriteAnimationClip playingClip = clip;
		while (playing && clip == playingClip && entered < (int)time)
		{
			if (entered + 1 >= clip.frames.Length && !clip.loop) { playing = false; break; }
			entered++;
			frame = entered % clip.frames.Length;
			if (!string.IsNullOrEmpty(clip.frames[frame].eventInfo) && AnimationEventTriggered != null)
				AnimationEventTriggered(this, clip, frame);
		}
	}
}

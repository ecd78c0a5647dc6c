// Stand-in for the game engine (UnityEngine): sound, animation, rendering state, camera, screen
// and input. There is no audio device or renderer: each keeps its state for the game to read.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        public float volume = 1f;
        public float pitch = 1f;
        bool playing;
        float clipEnd, oneShotEnd;

        public bool isPlaying
        {
            get
            {
                float now = Time.realtimeSinceStartup;
                return (playing && (loop || clip == null || now < clipEnd)) || now < oneShotEnd;
            }
        }

        public void Play()
        {
            playing = true;
            // The end time uses the clip's length alone, so pitch has no effect here; in Unity a
            // pitch of 2 plays the clip in half the time.
            clipEnd = Time.realtimeSinceStartup + (clip == null ? 0 : clip.length);
        }
        public void Stop() { playing = false; oneShotEnd = 0; }
        public void Pause() { playing = false; }
        /// <summary>
        /// The volume scale is ignored here; in Unity it scales how loud the one-shot sound is.
        /// </summary>
        public void PlayOneShot(AudioClip oneShot, float volumeScale)
        {
            if (oneShot != null) oneShotEnd = Math.Max(oneShotEnd, Time.realtimeSinceStartup + oneShot.length);
        }
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public float floatParameter;
    }

    public class AnimationClip : Object
    {
        public float length = 1f;
        public AnimationEvent[] events = new AnimationEvent[0];
    }

    // Plays one clip at a time; the clip's events are sent to this object as its time passes.
    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        AnimationClip[] clips = new AnimationClip[0];
        AnimationClip current;
        float time;
        public bool isPlaying { get { return current != null; } }

        public void AddClip(AnimationClip added, string newName)
        {
            added.name = newName;
            Array.Resize(ref clips, clips.Length + 1);
            clips[clips.Length - 1] = added;
            if (clip == null) clip = added;
        }

        public AnimationClip GetClip(string clipName)
        {
            foreach (AnimationClip c in clips) if (c.name == clipName) return c;
            return null;
        }

        public bool Play() { current = clip; time = 0; return clip != null; }

        void Start() { if (playAutomatically && current == null) Play(); }

        void Update()
        {
            if (current == null) return;
            AnimationClip playing = current;
            float from = time;
            time += Time.deltaTime;
            bool ended = time >= playing.length;
            foreach (AnimationEvent e in playing.events)
                if (e.time >= from && (e.time < time || (ended && e.time <= playing.length)))
                    Engine.Send(gameObject, e.functionName, e.floatParameter);
            if (ended && current == playing) current = null;
        }
    }

    public class Material : Object
    {
        public Color color = new Color(1, 1, 1, 1);
        public Texture2D mainTexture;
    }

    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        // Takes the image's size from a PNG header.
        public bool LoadImage(byte[] data)
        {
            // Only the letters of the PNG signature and the size fields are read and no pixels are
            // decoded; JPG data, which Unity's LoadImage also accepts, gives false here.
            if (data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
    }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
                return go == null ? null : go.GetComponent<Camera>();
            }
        }

        // Orthographic: screen pixels map linearly onto the view around the camera.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            // Every camera is treated as orthographic and its rotation is ignored, with p.z simply
            // added to the camera's z; Unity uses the camera's real projection and facing.
            float h = orthographicSize * 2, w = h * Screen.width / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * w, c.y + (p.y / Screen.height - 0.5f) * h, c.z + p.z);
        }
    }

    public static class Screen
    {
        public static int width = 1024;
        public static int height = 768;
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
    }

    public static class Input
    {
        public static Vector3 acceleration;
        public static Touch[] touches = new Touch[0];
        // No keyboard on a device: the axes rest at zero.
        public static float GetAxis(string axisName) { return 0f; }
    }

    static class Png
    {
        static uint[] table;

        // A blank (black) RGB image.
        internal static byte[] Blank(int width, int height)
        {
            var raw = new MemoryStream();
            byte[] row = new byte[1 + width * 3];
            for (int y = 0; y < height; y++) raw.Write(row, 0, row.Length);
            var packed = new MemoryStream();
            using (var z = new System.IO.Compression.ZLibStream(packed, System.IO.Compression.CompressionLevel.Optimal, true))
                raw.WriteTo(z);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new List<byte>();
            header.AddRange(BigEndian(width)); header.AddRange(BigEndian(height));
            header.AddRange(new byte[] { 8, 2, 0, 0, 0 });
            Chunk(png, "IHDR", header.ToArray());
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static byte[] BigEndian(int v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] body = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
            data.CopyTo(body, 4);
            s.Write(BigEndian(data.Length), 0, 4);
            s.Write(body, 0, body.Length);
            s.Write(BigEndian((int)Crc(body)), 0, 4);
        }

        static uint Crc(byte[] bytes)
        {
            if (table == null)
            {
                table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                    table[n] = c;
                }
            }
            uint crc = 0xFFFFFFFF;
            foreach (byte b in bytes) crc = table[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFF;
        }
    }
}

// Stand-in for the engine's drawing, sound, animation and particle components. Nothing is drawn
// or heard: each keeps what it is given for callers to read. Animation plays its clips in time
// and sends their events to its object, which HostLoop advances each frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureScale = new Vector2(1, 1);
		public Material(string name) { this.name = name; }
		public Material(Material source) : this(source.name)
		{
			color = source.color;
			mainTexture = source.mainTexture;
			mainTextureScale = source.mainTextureScale;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		bool ownsMaterial;

		// Reading gives this renderer its own copy of a shared material.
		public Material material
		{
			get
			{
				// The copy keeps the shared material's name here, whereas Unity's copy gets "
				// (Instance)" added to its name.
				if (!ownsMaterial && sharedMaterial != null) sharedMaterial = new Material(sharedMaterial);
				ownsMaterial = true;
				return sharedMaterial;
			}
			set
			{
				sharedMaterial = value;
				ownsMaterial = false;
			}
		}
	}

	public class LineRenderer : Renderer
	{
		public int sortingOrder;
		public Vector3[] positions = new Vector3[0];
		public Color startColor, endColor;
		public float startWidth, endWidth;
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetVertexCount(int count) { System.Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	public class Light : Behaviour
	{
		public float intensity = 1;
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public enum TextureFormat { RGB24 }

	public class Texture2D : Texture
	{
		public Rect readArea;
		public bool applied;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		/// <summary>
		/// Only the source rectangle is kept: unlike Unity, no pixels are copied from the active
		/// render texture, and the destination offset is ignored.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { readArea = source; }
		public void Apply() { applied = true; }
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		public int renderCount;
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}

	public class Camera : Behaviour
	{
		public RenderTexture targetTexture;
		/// <summary>
		/// Nothing is drawn; a render only adds to the target texture's count, so with no target,
		/// where Unity would draw to the screen, nothing is recorded.
		/// </summary>
		public void Render() { if (targetTexture != null) targetTexture.renderCount++; }
	}

	public class AudioClip : Object
	{
		public float length;
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		[System.NonSerialized] public readonly List<AudioClip> played = new List<AudioClip>();
		float playingUntil = -1;

		public bool isPlaying { get { return Time.time < playingUntil; } }
		/// <summary>
		/// Unity's Play restarts the source's clip, but here the clip is only recorded like a
		/// one-shot and any earlier sound runs on.
		/// </summary>
		public void Play() { PlayOneShot(clip); }
		public void PlayOneShot(AudioClip clip, float volumeScale = 1)
		{
			played.Add(clip);
			if (clip != null) playingUntil = Mathf.Max(playingUntil, Time.time + clip.length);
		}
	}

	public class AnimationEvent
	{
		public float time;
		public string functionName;
		public int intParameter;
		public bool hasIntParameter;
	}

	public class AnimationClip : Object
	{
		public float length;
		public AnimationEvent[] events = new AnimationEvent[0];
		public AnimationClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AnimationState
	{
		internal AnimationClip clip;
		public float speed = 1;
		public float time;
		public float length { get { return clip.length; } }
	}

	public class Animation : Behaviour
	{
		public AnimationClip[] clips = new AnimationClip[0];
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		AnimationState playing;
		public string lastPlayed;

		public AnimationClip GetClip(string name)
		{
			foreach (AnimationClip c in clips) if (c.name == name) return c;
			return null;
		}

		public AnimationState this[string name]
		{
			get
			{
				AnimationClip clip = GetClip(name);
				if (clip == null) return null;
				if (!states.ContainsKey(name)) states[name] = new AnimationState { clip = clip };
				return states[name];
			}
		}

		public bool Play() { return clips.Length > 0 && Play(clips[0].name); }
		public bool Play(string name)
		{
			lastPlayed = name;
			playing = this[name];
			return playing != null;
		}

		// Moves the playing clip on and sends the events it passes to this object.
		internal void Advance(float dt)
		{
			if (playing == null) return;
			AnimationState s = playing;
			float from = s.time;
			s.time += dt * s.speed;
			foreach (AnimationEvent e in s.clip.events)
				if (s.speed >= 0 ? e.time >= from && e.time < s.time : e.time <= from && e.time > s.time)
					gameObject.SendMessage(e.functionName, e.hasIntParameter ? (object)e.intParameter : null);
			if (s.time > s.length || s.time < 0)
			{
				playing = null;
				s.time = 0;
			}
		}
	}

	public class ParticleSystem : Component
	{
		public float emissionRate;
		public bool isPlaying;
		public int emitted;

		public void Play(bool withChildren = true) { foreach (ParticleSystem p in Each(withChildren)) p.isPlaying = true; }
		public void Stop(bool withChildren = true) { foreach (ParticleSystem p in Each(withChildren)) p.isPlaying = false; }
		public void Emit(int count) { emitted += count; }

		ParticleSystem[] Each(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }; }
	}
}

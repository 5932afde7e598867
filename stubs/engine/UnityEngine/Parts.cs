// Stand-in for the Unity engine's renderers, colliders, animation, audio and particles: they only keep and record what scripts set and play.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] _materials;
		public bool enabled = true;
		/// <summary>The host may set these; one default material is made when none is set.</summary>
		public Material[] materials
		{
			get => _materials ??= new[] { new Material { name = "Default" } };
			set => _materials = value;
		}
		public Material material { get => materials[0]; set { materials = materials; _materials[0] = value; } }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public class Collider : Component { public bool enabled = true; }
	public class CapsuleCollider : Collider { public float radius = 0.5f; }

	/// <summary>Plays nothing but "popup_open"'s end (AnimatedAlpha back to 1); lastPlayed is the last clip asked for ("" for Play()).</summary>
	public class Animation : Behaviour
	{
		public string lastPlayed { get; private set; }
		public bool isPlaying { get; private set; }
		public bool Play() => Play("");
		public bool Play(string clip) { if (clip == "popup_open" && GetComponent<AnimatedAlpha>() is AnimatedAlpha a) a.alpha = 1; lastPlayed = clip; return isPlaying = true; }
		public void Stop() => isPlaying = false;
	}

	/// <summary>played lists the names of the clips it played, in order.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		public bool isPlaying { get; private set; }
		public readonly List<string> played = new();
		public void Play() { isPlaying = true; played.Add(clip?.name); }
		public void Stop() => isPlaying = false;
		public void PlayOneShot(AudioClip c) => PlayOneShot(c, 1f);
		public void PlayOneShot(AudioClip c, float volumeScale) => played.Add(c?.name);
	}

	public class ParticleEmitter : Component { public bool emit; }

	/// <summary>playCount counts Play calls.</summary>
	public class ParticleSystem : Component
	{
		public int playCount;
		public void Play() => playCount++;
	}
}

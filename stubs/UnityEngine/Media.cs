// Plain stand-in of the Unity engine's animation, sound, video and rendering components. There is
// no art: a clip the scripts name for the first time is a blank one-second clip, and sounds and
// videos only last their length.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2 }

	public class AnimationState
	{
		public string name;
		public float speed = 1, time, length = 1;
		public int layer;
		public WrapMode wrapMode;
		internal bool playing;
		public float normalizedTime { get => time / length; set => time = value * length; }
		internal AnimationState Clone() => (AnimationState)MemberwiseClone();
	}

	public class Animation : Behaviour, IEnumerable
	{
		public WrapMode wrapMode;
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationState this[string name] =>
			states.TryGetValue(name, out AnimationState s) ? s : states[name] = new AnimationState { name = name };
		public IEnumerator GetEnumerator() => states.Values.ToList().GetEnumerator();

		public void CrossFade(string name)
		{
			AnimationState s = this[name];
			foreach (AnimationState other in states.Values)
				if (other != s && other.layer == s.layer && other.playing) { other.playing = false; other.time = 0; }
			s.playing = true; // from the time it stands at: a stopped state is rewound, unless the script set it
		}
		public void Stop()
		{
			foreach (AnimationState s in states.Values) { s.playing = false; s.time = 0; }
		}
		public bool IsPlaying(string name) => states.TryGetValue(name, out AnimationState s) && s.playing;

		internal void Advance()
		{
			foreach (AnimationState s in states.Values.Where(s => s.playing))
			{
				s.time += Time.deltaTime * s.speed;
				WrapMode mode = s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode;
				if (mode == WrapMode.Loop) s.time = ((s.time % s.length) + s.length) % s.length;
				else if (s.time >= s.length || s.time < 0) { s.playing = false; s.time = 0; }
			}
		}

		internal override Component Copy()
		{
			Animation a = (Animation)base.Copy();
			a.states = states.ToDictionary(p => p.Key, p => p.Value.Clone());
			return a;
		}
	}

	public class AudioClip : Object
	{
		public float length;
		public bool isReadyToPlay = true;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1, panLevel;
		public bool loop;
		bool playing;
		float endTime;

		public bool isPlaying => playing && (loop || Time.time < endTime);
		public void Play()
		{
			if (clip == null) return;
			playing = true;
			endTime = Time.time + clip.length / Math.Max(Math.Abs(pitch), 0.01f);
			Engine.Print("sound " + gameObject.name + ": " + clip.name);
		}
		public void Stop() => playing = false;
		public void PlayOneShot(AudioClip oneShot)
		{
			if (oneShot != null) Engine.Print("sound " + gameObject.name + ": " + oneShot.name);
		}
	}

	public class Texture : Object { }

	public class MovieTexture : Texture
	{
		public float duration;
		float endTime = -1;
		public bool isPlaying => Time.time < endTime;
		public void Play() => endTime = Time.time + duration;
	}

	public class Material
	{
		public Color color;
	}

	public class Renderer : Component
	{
		public Material material = new Material();
		internal override Component Copy()
		{
			Renderer r = (Renderer)base.Copy();
			r.material = new Material { color = material.color };
			return r;
		}
	}
}

// Plain stand-in of the Detonator explosion package: an explosion is printed.
public class Detonator : UnityEngine.MonoBehaviour
{
	public virtual void Explode() => UnityEngine.Engine.Print("explosion " + gameObject.name);
}

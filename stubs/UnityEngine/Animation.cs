// Stand-in for Unity's animation components (UnityEngine): Animation plays its clips by name over
// engine time (nothing moves); Animator plays its states over engine time at its speed and sends a state's
// animation event when the state reaches its end.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AnimationClip : Object
	{
		public float length;
	}

	public sealed class AnimationState
	{
		internal AnimationClip m_Clip;
		internal Animation m_Owner;
		internal bool m_Playing;
		float m_Time, m_Stamp, m_Speed = 1f;

		// Time runs on lazily: each read or change first adds the engine time passed at the current speed.
		void Sync()
		{
			if (m_Playing) m_Time += (Time.time - m_Stamp) * m_Speed;
			m_Stamp = Time.time;
		}

		public float time { get { Sync(); return m_Time; } set { Sync(); m_Time = value; } }
		public float speed { get { return m_Speed; } set { Sync(); m_Speed = value; } }

		internal void Play() { if (!IsPlaying()) m_Time = 0f; m_Playing = true; }
		internal void Stop() { Sync(); m_Playing = false; }

		internal bool IsPlaying()
		{
			WrapMode w = m_Owner.wrapMode;
			return m_Playing && (w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever || time < m_Clip.length);
		}
	}

	/// <summary>Its clips are set in a prefab as "animations": ["@Path/idle", ...] (placeholders named after the path).</summary>
	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public WrapMode wrapMode;
		[SerializeField] AnimationClip[] animations = new AnimationClip[0];
		[NonSerialized] Dictionary<string, AnimationState> m_States;

		public AnimationState this[string name] {
			get {
				if (m_States == null) {
					m_States = new Dictionary<string, AnimationState>();
					foreach (AnimationClip c in new List<AnimationClip>(animations) { clip })
						if (c != null) m_States[c.name] = new AnimationState { m_Clip = c, m_Owner = this };
				}
				AnimationState s;
				return m_States.TryGetValue(name, out s) ? s : null;
			}
		}

		public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s == null ? null : s.m_Clip; }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.IsPlaying(); }

		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState s = this[animation];
			if (s == null) return false;
			foreach (AnimationState o in m_States.Values) if (o != s) o.Stop();
			s.Play();
			return true;
		}
		public void CrossFade(string animation, float fadeLength = 0.3f) { Play(animation); }
	}

	public class Animator : Behaviour
	{
		public float speed = 1f;
		/// <summary>Set in a prefab: "State:seconds:Method" sends Method to the object once State has played that long.</summary>
		public string[] events = new string[0];
		[NonSerialized] string m_State;
		[NonSerialized] float m_Elapsed;
		[NonSerialized] bool m_Sent;
		static readonly List<Animator> s_Playing = new List<Animator>();

		static Animator()
		{
			Engine.OnFrame += dt => {
				foreach (Animator a in s_Playing.ToArray()) {
					if (a.m_Destroyed) { s_Playing.Remove(a); continue; }
					if (!a.enabled || !a.gameObject.activeInHierarchy || a.m_Sent) continue;
					a.m_Elapsed += dt * a.speed;
					foreach (string e in a.events) {
						string[] p = e.Split(':');
						if (p[0] != a.m_State || a.m_Elapsed < float.Parse(p[1], System.Globalization.CultureInfo.InvariantCulture)) continue;
						a.m_Sent = true;
						a.gameObject.SendMessage(p[2], SendMessageOptions.DontRequireReceiver);
					}
				}
			};
			Engine.OnStart += () => s_Playing.Clear();
		}

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			if (stateName == m_State && float.IsNegativeInfinity(normalizedTime)) return;
			m_State = stateName;
			m_Elapsed = 0f;
			m_Sent = false;
			if (!s_Playing.Contains(this)) s_Playing.Add(this);
		}
	}
}

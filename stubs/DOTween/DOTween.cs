// Stand-in for DOTween's core (DG.Tweening): tweens run on engine time each frame with their ease, delay,
// loops, speed-based duration and callbacks; a tween dies with its target; an engine reset clears them all.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public enum Ease { Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InExpo, OutExpo, OutBack, InOutElastic }
	public enum LoopType { Restart, Yoyo, Incremental }
	public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd }
	public enum AxisConstraint { None, X, Y, Z }

	public static class DOTween
	{
		static readonly List<Tween> s_Tweens = new List<Tween>();

		static DOTween()
		{
			Engine.OnFrame += dt => {
				foreach (Tween t in s_Tweens.ToArray()) t.Update(dt);
				s_Tweens.RemoveAll(t => t.m_Killed);
			};
			Engine.OnStart += () => s_Tweens.Clear();
		}

		internal static void Add(Tween t) { s_Tweens.Add(t); }

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			Tweener t = new Tweener(null, duration);
			float start = 0f, change = 0f;
			t.m_Startup = () => { start = getter(); change = endValue - start; return Math.Abs(change); };
			t.m_Apply = p => setter(start + change * t.Eased(p));
			return t;
		}

		public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
		{
			Tweener t = new Tweener(null, duration);
			int start = 0, change = 0;
			t.m_Startup = () => { start = getter(); change = endValue - start; return Math.Abs(change); };
			t.m_Apply = p => setter((int)Math.Round(start + change * t.Eased(p)));
			return t;
		}

		/// <summary>Kills the tweens of a target, completing them first if asked; returns how many.</summary>
		public static int Kill(object targetOrId, bool complete = false)
		{
			if (targetOrId == null) return 0;
			int n = 0;
			// This stub matches a tween only by reference to the object it was created or
			// SetTarget with, and it has no SetId, unlike DOTween, whose Kill also matches tweens
			// by the id given to them.
			foreach (Tween t in s_Tweens.ToArray())
				if (!t.m_Killed && ReferenceEquals(t.m_Target, targetOrId)) { t.Kill(complete); n++; }
			return n;
		}

		// A Vector3 tween; with an axis constraint only that axis moves and the others stay free.
		internal static Tweener ToVector(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration, AxisConstraint axis = AxisConstraint.None, bool snapping = false)
		{
			Tweener t = new Tweener(target, duration);
			int i = (int)axis - 1;
			Vector3 start = Vector3.zero, change = Vector3.zero;
			t.m_Startup = () => {
				start = getter();
				change = endValue - start;
				if (i >= 0) { float c = change[i]; change = Vector3.zero; change[i] = c; }
				return change.magnitude;
			};
			t.m_Apply = p => {
				Vector3 v = start + change * t.Eased(p);
				if (snapping) v = new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
				if (i >= 0) { Vector3 cur = getter(); cur[i] = v[i]; v = cur; }
				setter(v);
			};
			return t;
		}

		// A rotation tween in Euler angles: Fast takes the shortest way, FastBeyond360 the whole way, LocalAxisAdd adds to the start.
		internal static Tweener ToRotation(Transform target, Func<Quaternion> getter, Action<Quaternion> setter, Func<Vector3> endValue, float duration, RotateMode mode)
		{
			Tweener t = new Tweener(target, duration);
			Quaternion startRot = Quaternion.identity;
			Vector3 start = Vector3.zero, change = Vector3.zero;
			t.m_Startup = () => {
				startRot = getter();
				start = startRot.eulerAngles;
				Vector3 end = endValue();
				if (mode == RotateMode.LocalAxisAdd) change = end;
				else if (mode == RotateMode.FastBeyond360) change = end - start;
				else for (int i = 0; i < 3; i++) {
					float c = (end[i] > 360f ? end[i] % 360f : end[i]) - start[i];
					change[i] = Math.Abs(c) <= 180f ? c : c > 0f ? c - 360f : c + 360f;
				}
				return change.magnitude;
			};
			t.m_Apply = p => setter(mode == RotateMode.LocalAxisAdd ? startRot * Quaternion.Euler(change * t.Eased(p)) : Quaternion.Euler(start + change * t.Eased(p)));
			return t;
		}

		// A punch: out along the direction and back past the start, weaker each time, each step eased on its own and
		// longer than the one before, ending where it started.
		internal static Tweener Punch(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 direction, float duration, int vibrato, float elasticity)
		{
			elasticity = Mathf.Clamp01(elasticity);
			float strength = direction.magnitude;
			int n = Math.Max(2, (int)(vibrato * duration));
			float decay = strength / n;
			Vector3[] tos = new Vector3[n];
			for (int i = 0; i < n - 1; i++) {
				float max = i % 2 != 0 ? strength * elasticity : strength;
				Vector3 to = i == 0 || direction.magnitude <= max ? direction : direction.normalized * max;
				tos[i] = i % 2 != 0 ? -to : to;
				strength -= decay;
			}
			Tweener t = new Tweener(target, duration);
			Vector3 start = Vector3.zero;
			t.m_Startup = () => { start = getter(); return 0f; };
			t.m_Apply = p => {
				// step i takes (i + 1) / (n (n + 1) / 2) of the time
				float total = n * (n + 1) / 2f, end = 0f;
				for (int i = 0; i < n; i++) {
					float begin = end;
					end += (i + 1) / total;
					if (p > end && i < n - 1) continue;
					Vector3 from = i == 0 ? Vector3.zero : tos[i - 1];
					setter(start + from + (tos[i] - from) * Tween.Evaluate(t.m_Ease, Mathf.Clamp01((p - begin) / (end - begin))));
					return;
				}
			};
			return t;
		}
	}

	public abstract class Tween
	{
		internal object m_Target;
		internal float m_Duration, m_Delay, m_DelayElapsed, m_Elapsed;
		internal int m_Loops = 1, m_Loop;
		internal LoopType m_LoopType;
		internal Ease m_Ease = Ease.OutQuad;
		internal bool m_SpeedBased, m_Started, m_Killed;
		internal TweenCallback m_OnStart, m_OnUpdate, m_OnComplete;
		internal Func<float> m_Startup;	// takes the start values when the tween starts; returns the distance a speed-based tween covers
		internal Action<float> m_Apply;	// sets the value at a position 0..1 of the current loop

		internal Tween(object target, float duration)
		{
			m_Target = target;
			m_Duration = duration;
			DOTween.Add(this);
		}

		/// <summary>Kills the tween; with complete, a finite tween first jumps to its end and completes.</summary>
		internal void KillTween(bool complete)
		{
			if (m_Killed) return;
			if (complete && m_Loops >= 0) {
				Begin();
				Goto(m_Duration * m_Loops);
			}
			m_Killed = true;
		}

		internal void Update(float dt)
		{
			if (m_Killed) return;
			if (m_Target is UnityEngine.Object && (UnityEngine.Object)m_Target == null) { m_Killed = true; return; }
			if (m_DelayElapsed < m_Delay) {
				m_DelayElapsed += dt;
				if (m_DelayElapsed < m_Delay) return;
				dt = m_DelayElapsed - m_Delay;
			}
			if (!m_Started) {
				Begin();
				Call(m_OnStart);
				if (m_Killed) return;
			}
			Goto(m_Elapsed + dt);
		}

		void Begin()
		{
			if (m_Started) return;
			m_Started = true;
			float distance = m_Startup();
			if (m_SpeedBased) m_Duration = m_Duration > 0f ? distance / m_Duration : 0f;
		}

		void Goto(float elapsed)
		{
			m_Elapsed = elapsed;
			bool done = m_Loops >= 0 && elapsed >= m_Duration * m_Loops;
			float p = 1f;
			if (done) m_Loop = m_Loops - 1;
			else if (m_Duration > 0f) {
				m_Loop = (int)(elapsed / m_Duration);
				p = elapsed / m_Duration - m_Loop;
			}
			if (m_LoopType == LoopType.Yoyo && m_Loop % 2 == 1) p = 1f - p;
			try { m_Apply(p); }
			catch (Exception e) { Debug.LogException(e); m_Killed = true; return; }
			Call(m_OnUpdate);
			if (!done || m_Killed) return;
			m_Killed = true;
			Call(m_OnComplete);
		}

		static void Call(TweenCallback callback)
		{
			if (callback == null) return;
			try { callback(); }
			catch (Exception e) { Debug.LogException(e); }
		}

		internal float Eased(float p) { return Evaluate(m_Ease, p) + (m_LoopType == LoopType.Incremental ? m_Loop : 0); }

		// Robert Penner's equations as DOTween has them, on a duration of 1.
		internal static float Evaluate(Ease ease, float t)
		{
			const float overshoot = 1.70158f, period = 0.45f;
			switch (ease) {
				case Ease.Linear: return t;
				case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
				case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
				case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
				case Ease.InQuad: return t * t;
				case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : -0.5f * ((2f * t - 1f) * (2f * t - 3f) - 1f);
				case Ease.InExpo: return t == 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
				case Ease.OutExpo: return t == 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
				case Ease.OutBack: t -= 1f; return t * t * ((overshoot + 1f) * t + overshoot) + 1f;
				case Ease.InOutElastic:
					if (t == 0f || t == 1f) return t;
					float s = period / (2f * (float)Math.PI) * (float)Math.Asin(1f / overshoot), u = 2f * t - 1f;
					float wave = overshoot * (float)Math.Sin((u - s) * 2f * Math.PI / period);
					return u < 0f ? -0.5f * (float)Math.Pow(2, 10 * u) * wave : 0.5f * (float)Math.Pow(2, -10 * u) * wave + 1f;
				default: return -t * (t - 2f);	// OutQuad, DOTween's default ease
			}
		}
	}

	public sealed class Tweener : Tween
	{
		internal Tweener(object target, float duration) : base(target, duration) { }
	}

	public static class TweenExtensions
	{
		/// <summary>As DOTween's: a null tween is ignored.</summary>
		public static void Kill(this Tween t, bool complete = false)
		{
			if (t != null) t.KillTween(complete);
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.m_Ease = ease; return t; }
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.m_Delay = delay; return t; }
		public static T SetLoops<T>(this T t, int loops) where T : Tween { t.m_Loops = loops < -1 ? -1 : loops == 0 ? 1 : loops; return t; }
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.m_LoopType = loopType; return t.SetLoops(loops); }
		public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween { t.m_SpeedBased = isSpeedBased; return t; }
		public static T SetTarget<T>(this T t, object target) where T : Tween { t.m_Target = target; return t; }
		public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.m_OnStart = action; return t; }
		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.m_OnUpdate = action; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.m_OnComplete = action; return t; }
	}
}

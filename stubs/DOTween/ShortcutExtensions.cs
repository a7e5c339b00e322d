// Stand-in for DOTween's Transform shortcuts (DG.Tweening): move, scale, rotate, look-at and punch tweens
// that target the Transform, and DOKill.
using UnityEngine;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) { return Move(target, false, endValue, duration, snapping, AxisConstraint.None); }
		public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false) { return Move(target, false, new Vector3(endValue, 0, 0), duration, snapping, AxisConstraint.X); }
		public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) { return Move(target, false, new Vector3(0, endValue, 0), duration, snapping, AxisConstraint.Y); }
		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) { return Move(target, true, endValue, duration, snapping, AxisConstraint.None); }
		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) { return Move(target, true, new Vector3(endValue, 0, 0), duration, snapping, AxisConstraint.X); }
		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) { return Move(target, true, new Vector3(0, endValue, 0), duration, snapping, AxisConstraint.Y); }
		public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false) { return Move(target, true, new Vector3(0, 0, endValue), duration, snapping, AxisConstraint.Z); }

		static Tweener Move(Transform target, bool local, Vector3 endValue, float duration, bool snapping, AxisConstraint axis)
		{
			if (local) return DOTween.ToVector(target, () => target.localPosition, x => target.localPosition = x, endValue, duration, axis, snapping);
			return DOTween.ToVector(target, () => target.position, x => target.position = x, endValue, duration, axis, snapping);
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) { return Scale(target, endValue, duration, AxisConstraint.None); }
		public static Tweener DOScale(this Transform target, float endValue, float duration) { return Scale(target, new Vector3(endValue, endValue, endValue), duration, AxisConstraint.None); }
		public static Tweener DOScaleX(this Transform target, float endValue, float duration) { return Scale(target, new Vector3(endValue, 0, 0), duration, AxisConstraint.X); }
		public static Tweener DOScaleY(this Transform target, float endValue, float duration) { return Scale(target, new Vector3(0, endValue, 0), duration, AxisConstraint.Y); }

		static Tweener Scale(Transform target, Vector3 endValue, float duration, AxisConstraint axis)
		{
			return DOTween.ToVector(target, () => target.localScale, x => target.localScale = x, endValue, duration, axis);
		}

		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return DOTween.ToRotation(target, () => target.rotation, x => target.rotation = x, () => endValue, duration, mode);
		}

		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return DOTween.ToRotation(target, () => target.localRotation, x => target.localRotation = x, () => endValue, duration, mode);
		}

		/// <summary>Turns to face a world position, taken when the tween starts; a constrained axis is left out of the direction.</summary>
		public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration, AxisConstraint axisConstraint = AxisConstraint.None)
		{
			return DOTween.ToRotation(target, () => target.rotation, x => target.rotation = x, () => {
				Vector3 dir = towards - target.position;
				if (axisConstraint != AxisConstraint.None) dir[(int)axisConstraint - 1] = 0f;
				return Quaternion.LookRotation(dir).eulerAngles;
			}, duration, RotateMode.Fast);
		}

		public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
		{
			return DOTween.Punch(target, () => target.localScale, x => target.localScale = x, punch, duration, vibrato, elasticity);
		}

		public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }
	}
}

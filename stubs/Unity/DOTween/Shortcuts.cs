// Stands in for the DOTween plug-in (DG.Tweening): the DO... shortcuts on Transform and on UI
// Image that make a tween of a position, rotation, scale or alpha. Values change linearly; each
// tween takes its start value when it first plays.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Progress goes through Lerp unchanged, so every shortcut here moves in a straight line,
    /// whereas DOTween eases tweens by default (OutQuad).
    /// </summary>
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 from = Vector3.zero;
            return Make(target, duration, () => from = target.position,
                f => target.position = Snap(Lerp(from, endValue, f), snapping));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 from = Vector3.zero;
            return Make(target, duration, () => from = target.localPosition,
                f => target.localPosition = Snap(Lerp(from, endValue, f), snapping));
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float from = 0;
            return Make(target, duration, () => from = target.localPosition.x, f =>
            {
                Vector3 p = target.localPosition;
                p.x = Snap(Lerp(from, endValue, f), snapping);
                target.localPosition = p;
            });
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float from = 0;
            return Make(target, duration, () => from = target.localPosition.y, f =>
            {
                Vector3 p = target.localPosition;
                p.y = Snap(Lerp(from, endValue, f), snapping);
                target.localPosition = p;
            });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            Vector3 from = Vector3.one;
            return Make(target, duration, () => from = target.localScale,
                f => target.localScale = Lerp(from, Vector3.one * endValue, f));
        }

        /// <summary>Turns the local rotation to the Euler angles endValue (or by them, in the
        /// AxisAdd modes).</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, endValue, duration, mode, false);
        }

        /// <summary>Turns the world rotation to the Euler angles endValue (or by them, in the
        /// AxisAdd modes).</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, endValue, duration, mode, true);
        }

        /// <summary>Turns by byValue, step by step from wherever the rotation is, so that several
        /// such tweens on one transform add up.</summary>
        public static Tweener DOBlendableRotateBy(this Transform target, Vector3 byValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            float done = 0;
            return Make(target, duration, () => done = 0, f =>
            {
                Quaternion step = Quaternion.Euler(byValue * (f - done));
                done = f;
                if (mode == RotateMode.LocalAxisAdd) target.localRotation = target.localRotation * step;
                else target.rotation = step * target.rotation;
            });
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            float from = 1;
            return Make(target, duration, () => from = target.color.a, f =>
            {
                Color c = target.color;
                c.a = Lerp(from, endValue, f);
                target.color = c;
            });
        }

        private static Tweener Rotate(Transform target, Vector3 endValue, float duration, RotateMode mode, bool world)
        {
            Quaternion fromRotation = Quaternion.identity;
            Vector3 fromAngles = Vector3.zero, by = Vector3.zero;
            return Make(target, duration, () =>
            {
                fromRotation = world ? target.rotation : target.localRotation;
                fromAngles = fromRotation.eulerAngles;
                if (mode == RotateMode.Fast)
                    by = new Vector3(Shortest(endValue.x - fromAngles.x), Shortest(endValue.y - fromAngles.y), Shortest(endValue.z - fromAngles.z));
                else if (mode == RotateMode.FastBeyond360)
                    by = endValue - fromAngles;
                else
                    by = endValue;
            }, f =>
            {
                Quaternion q;
                if (mode == RotateMode.WorldAxisAdd)
                {
                    Quaternion worldFrom = world ? fromRotation : Parent(target) * fromRotation;
                    Quaternion worldTo = Quaternion.Euler(by * f) * worldFrom;
                    q = world ? worldTo : Quaternion.Inverse(Parent(target)) * worldTo;
                }
                else if (mode == RotateMode.LocalAxisAdd) q = fromRotation * Quaternion.Euler(by * f);
                else q = Quaternion.Euler(f >= 1 ? endValue : fromAngles + by * f);
                if (world) target.rotation = q;
                else target.localRotation = q;
            });
        }

        private static Quaternion Parent(Transform t) { return t.parent == null ? Quaternion.identity : t.parent.rotation; }

        /// <summary>The same turn as `delta` degrees, the short way round (-180 to 180).</summary>
        private static float Shortest(float delta)
        {
            delta %= 360;
            if (delta > 180) delta -= 360;
            else if (delta < -180) delta += 360;
            return delta;
        }

        private static Tweener Make(Object target, float duration, System.Action begin, System.Action<float> apply)
        {
            return DOTween.Add(new Tweener(target, duration, begin, apply));
        }

        private static float Lerp(float a, float b, float f) { return f >= 1 ? b : f <= 0 ? a : a + (b - a) * f; }

        private static Vector3 Lerp(Vector3 a, Vector3 b, float f) { return f >= 1 ? b : f <= 0 ? a : Vector3.Lerp(a, b, f); }

        private static float Snap(float v, bool snapping) { return snapping ? (float)System.Math.Round(v) : v; }

        private static Vector3 Snap(Vector3 v, bool snapping)
        {
            return snapping ? new Vector3(Snap(v.x, true), Snap(v.y, true), Snap(v.z, true)) : v;
        }
    }
}

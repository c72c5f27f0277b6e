// Replacement of DOTween (DG.Tweening): the shortcut extension methods the scripts call on transforms, UI and other components.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static readonly System.Random shakeRandom = new System.Random(7);

        // ---- Transform ----
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            // snapping is ignored here and in every overload below that takes it, unlike DOTween,
            // which rounds the tweened values to whole numbers when it is true.
            return Tweener.Vec3(t, () => t.position, v => t.position = v, endValue, duration);
        }
        public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return Tweener.Float(t, () => t.position.x, x => { Vector3 p = t.position; p.x = x; t.position = p; }, endValue, duration);
        }
        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return Tweener.Float(t, () => t.position.y, y => { Vector3 p = t.position; p.y = y; t.position = p; }, endValue, duration);
        }
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            return Tweener.Vec3(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);
        }
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return Tweener.Float(t, () => t.localPosition.x, x => t.localPosition = new Vector3(x, t.localPosition.y, t.localPosition.z), endValue, duration);
        }
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return Tweener.Float(t, () => t.localPosition.y, y => t.localPosition = new Vector3(t.localPosition.x, y, t.localPosition.z), endValue, duration);
        }
        public static Tweener DOBlendableMoveBy(this Transform t, Vector3 byValue, float duration, bool snapping = false)
        {
            float last = 0f;
            return Tweener.Custom(t, duration, () => last = 0f, v => { t.position += byValue * (v - last); last = v; });
        }
        public static Tweener DOBlendableLocalMoveBy(this Transform t, Vector3 byValue, float duration, bool snapping = false)
        {
            float last = 0f;
            return Tweener.Custom(t, duration, () => last = 0f, v => { t.localPosition += byValue * (v - last); last = v; });
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return Tweener.Vec3(t, () => t.localScale, v => t.localScale = v, endValue, duration);
        }
        public static Tweener DOScale(this Transform t, float endValue, float duration) { return t.DOScale(new Vector3(endValue, endValue, endValue), duration); }
        public static Tweener DOScaleY(this Transform t, float endValue, float duration)
        {
            return Tweener.Float(t, () => t.localScale.y, y => t.localScale = new Vector3(t.localScale.x, y, t.localScale.z), endValue, duration);
        }

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(t, () => t.rotation, q => t.rotation = q, endValue, duration, mode);
        }
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(t, () => t.localRotation, q => t.localRotation = q, endValue, duration, mode);
        }
        public static Tweener DORotateQuaternion(this Transform t, Quaternion endValue, float duration)
        {
            return Tweener.Make(t, () => t.rotation, q => t.rotation = q, endValue, duration, Quaternion.Slerp);
        }
        // Fast: the short way to the end rotation; FastBeyond360: the Euler angles move, full turns kept; the Add modes turn by endValue.
        static Tweener Rotate(Transform t, Func<Quaternion> get, Action<Quaternion> set, Vector3 endValue, float duration, RotateMode mode)
        {
            if (mode == RotateMode.Fast) return Tweener.Make(t, get, set, Quaternion.Euler(endValue), duration, Quaternion.Slerp);
            Quaternion from = Quaternion.identity;
            return Tweener.Custom(t, duration, () => from = get(), v =>
            {
                // Both Add modes turn around the local axes here (the start rotation times the
                // added one), so WorldAxisAdd acts like LocalAxisAdd, unlike DOTween, which turns
                // around world axes for WorldAxisAdd.
                if (mode == RotateMode.FastBeyond360) set(Quaternion.Euler(from.eulerAngles + (endValue - from.eulerAngles) * v));
                else set(from * Quaternion.Euler(endValue * v));
            });
        }

        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f,
            bool snapping = false, bool fadeOut = true)
        {
            // vibrato and randomness are ignored: a new random offset in the XY plane is drawn on
            // each update, unlike DOTween, where vibrato sets how many shakes happen.
            return Tweener.Make(t, () => t.localPosition, v => t.localPosition = v, Vector3.zero, duration,
                (from, _, v) => from + Shake(strength, v, fadeOut));
        }
        public static Tweener DOPunchRotation(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            // elasticity is ignored, unlike DOTween, where it sets how far the punch goes past the
            // start rotation when swinging back.
            return Tweener.Make(t, () => t.localRotation, q => t.localRotation = q, Quaternion.identity, duration,
                (from, _, v) => v >= 1f ? from : from * Quaternion.Euler(Punch(punch, v, vibrato)));
        }

        /// <summary>
        /// pathType, pathMode, resolution and gizmoColor are ignored: the move always runs along
        /// straight segments from the current position through each waypoint, unlike DOTween, which
        /// curves the path for PathType.CatmullRom.
        /// </summary>
        public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            var points = new List<Vector3>();
            var lengths = new List<float>();
            return Tweener.Custom(t, duration, () =>
            {
                points.Add(t.position);
                points.AddRange(path);
                lengths.Add(0f);
                for (int i = 1; i < points.Count; i++) lengths.Add(lengths[i - 1] + Vector3.Distance(points[i - 1], points[i]));
            }, v => t.position = PointOnPath(points, lengths, v));
        }
        // The point at fraction v of the polyline's length, so the move has a constant speed along it.
        static Vector3 PointOnPath(List<Vector3> points, List<float> lengths, float v)
        {
            float total = lengths[lengths.Count - 1], s = Mathf.Clamp01(v) * total;
            for (int i = 1; i < points.Count; i++)
            {
                if (s > lengths[i] && i < points.Count - 1) continue;
                float seg = lengths[i] - lengths[i - 1];
                return seg <= 0f ? points[i] : Vector3.Lerp(points[i - 1], points[i], (s - lengths[i - 1]) / seg);
            }
            return points[points.Count - 1];
        }

        // A random offset in the XY plane that shrinks with progress when fading out; none at the end, so a shake ends where it began.
        static Vector3 Shake(float strength, float v, bool fadeOut)
        {
            if (v >= 1f) return Vector3.zero;
            double angle = shakeRandom.NextDouble() * Math.PI * 2;
            float m = strength * (fadeOut ? 1f - v : 1f);
            return new Vector3((float)Math.Cos(angle) * m, (float)Math.Sin(angle) * m, 0f);
        }
        // A damped swing towards punch and back, ending at no offset.
        static Vector3 Punch(Vector3 punch, float v, int vibrato)
        {
            return v >= 1f ? Vector3.zero : punch * (float)(Math.Sin(v * Math.PI * (vibrato + 1)) * (1f - v));
        }

        // ---- RectTransform ----
        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration, bool snapping = false)
        {
            return Tweener.Vec2(t, () => t.anchoredPosition, v => t.anchoredPosition = v, endValue, duration);
        }
        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration, bool snapping = false)
        {
            return Tweener.Float(t, () => t.anchoredPosition.y, y => t.anchoredPosition = new Vector2(t.anchoredPosition.x, y), endValue, duration);
        }
        public static Tweener DOSizeDelta(this RectTransform t, Vector2 endValue, float duration, bool snapping = false)
        {
            return Tweener.Vec2(t, () => t.sizeDelta, v => t.sizeDelta = v, endValue, duration);
        }
        public static Tweener DOShakeAnchorPos(this RectTransform t, float duration, float strength = 100f, int vibrato = 10, float randomness = 90f,
            bool snapping = false, bool fadeOut = true)
        {
            // vibrato, randomness and snapping are ignored here too, as in the Transform shake.
            return Tweener.Make(t, () => t.anchoredPosition, v => t.anchoredPosition = v, Vector2.zero, duration,
                (from, _, v) => from + (Vector2)Shake(strength, v, fadeOut));
        }
        public static Tweener DOPunchAnchorPos(this RectTransform t, Vector2 punch, float duration, int vibrato = 10, float elasticity = 1f,
            bool snapping = false)
        {
            // elasticity and snapping are ignored, as in DOPunchRotation.
            return Tweener.Make(t, () => t.anchoredPosition, v => t.anchoredPosition = v, Vector2.zero, duration,
                (from, _, v) => from + (Vector2)Punch(punch, v, vibrato));
        }

        // ---- colours, alphas and other values ----
        public static Tweener DOFade(this Graphic g, float endValue, float duration)
        {
            return Tweener.Alpha(g, () => g.color, c => g.color = c, endValue, duration);
        }
        public static Tweener DOColor(this Graphic g, Color endValue, float duration)
        {
            return Tweener.Col(g, () => g.color, c => g.color = c, endValue, duration);
        }
        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration)
        {
            return Tweener.Alpha(r, () => r.color, c => r.color = c, endValue, duration);
        }
        public static Tweener DOColor(this SpriteRenderer r, Color endValue, float duration)
        {
            return Tweener.Col(r, () => r.color, c => r.color = c, endValue, duration);
        }
        public static Tweener DOFade(this Material m, float endValue, float duration)
        {
            return Tweener.Alpha(m, () => m.color, c => m.color = c, endValue, duration);
        }
        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration)
        {
            return Tweener.Float(g, () => g.alpha, a => g.alpha = a, endValue, duration);
        }
        public static Tweener DOFade(this AudioSource s, float endValue, float duration)
        {
            return Tweener.Float(s, () => s.volume, v => s.volume = v, endValue, duration);
        }
        public static Tweener DOPreferredSize(this LayoutElement e, Vector2 endValue, float duration, bool snapping = false)
        {
            return Tweener.Vec2(e, () => new Vector2(e.preferredWidth, e.preferredHeight),
                v => { e.preferredWidth = v.x; e.preferredHeight = v.y; }, endValue, duration);
        }
        public static Tweener DOShakePosition(this Camera c, float duration, float strength = 3f, int vibrato = 10, float randomness = 90f,
            bool fadeOut = true)
        {
            Transform t = c.transform;
            return Tweener.Make(c, () => t.localPosition, v => t.localPosition = v, Vector3.zero, duration,
                (from, _, v) => from + Shake(strength, v, fadeOut));
        }

        // ---- control by target ----
        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }
        public static int DOKill(this Material target, bool complete = false) { return DOTween.Kill(target, complete); }
        public static int DOPause(this Component target) { return DOTween.Pause(target); }
    }
}

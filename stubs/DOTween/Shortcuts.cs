// Stand-in for DOTween's DO* shortcuts that the game calls (ShortcutExtensions, ...43 sprites, ...46 UI, ...TMPText).
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new TweenerCore<Vector3, Vector3, VectorOptions>(target, () => target.position, x => target.position = x, endValue, duration, (s, e, t) => Lerp(s, e, t, snapping));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new TweenerCore<Vector3, Vector3, VectorOptions>(target, () => target.localPosition, x => target.localPosition = x, endValue, duration, (s, e, t) => Lerp(s, e, t, snapping));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new TweenerCore<Vector3, Vector3, VectorOptions>(target, () => target.localPosition,
                x => { Vector3 p = target.localPosition; p.y = x.y; target.localPosition = p; },
                new Vector3(0f, endValue, 0f), duration, (s, e, t) => Lerp(s, e, t, snapping));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return new TweenerCore<Vector3, Vector3, VectorOptions>(target, () => target.localScale, x => target.localScale = x, new Vector3(endValue, endValue, endValue), duration, (s, e, t) => Lerp(s, e, t, false));
        }

        // Fast turns each axis the short way; FastBeyond360 goes from the start angles straight to the given ones.
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new TweenerCore<Quaternion, Vector3, QuaternionOptions>(target, () => target.rotation, x => target.rotation = x, endValue, duration, (s, e, t) =>
            {
                Vector3 from = s.eulerAngles;
                Vector3 change = e - from;
                // WorldAxisAdd and LocalAxisAdd also go to the given angles here, where DOTween
                // adds them to the current rotation.
                if (mode == RotateMode.Fast)
                    change = new Vector3(ShortAngle(change.x), ShortAngle(change.y), ShortAngle(change.z));
                return Quaternion.Euler(from + change * t);
            });
        }

        // Moves along the polyline from the position at start through the waypoints, at even speed; every PathType runs linear.
        public static TweenerCore<Vector3, Vector3[], PathOptions> DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear)
        {
            return new TweenerCore<Vector3, Vector3[], PathOptions>(target, () => target.position, x => target.position = x, (Vector3[])path.Clone(), duration, PointOnPolyline);
        }

        internal static Vector3 Lerp(Vector3 s, Vector3 e, float t, bool snapping)
        {
            Vector3 v = s + (e - s) * t;
            return snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;
        }

        private static float ShortAngle(float a)
        {
            a %= 360f;
            if (a > 180f) a -= 360f;
            if (a < -180f) a += 360f;
            return a;
        }

        private static Vector3 PointOnPolyline(Vector3 start, Vector3[] waypoints, float t)
        {
            float total = 0f;
            Vector3 prev = start;
            foreach (Vector3 p in waypoints)
            {
                total += Vector3.Distance(prev, p);
                prev = p;
            }
            if (waypoints.Length == 0)
                return start;
            if (total <= 0f)
                return waypoints[waypoints.Length - 1];
            float left = total * t;
            prev = start;
            foreach (Vector3 p in waypoints)
            {
                float d = Vector3.Distance(prev, p);
                if (d > 0f && left <= d)
                    return prev + (p - prev) * (left / d);
                left -= d;
                prev = p;
            }
            return waypoints[waypoints.Length - 1];
        }
    }

    public static class ShortcutExtensions43
    {
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return new TweenerCore<Color, Color, ColorOptions>(target, () => target.color,
                x => { Color c = target.color; c.a = x.a; target.color = c; },
                new Color(0f, 0f, 0f, endValue), duration, FadeLerp);
        }

        internal static Color FadeLerp(Color s, Color e, float t)
        {
            return new Color(s.r, s.g, s.b, s.a + (e.a - s.a) * t);
        }
    }

    public static class ShortcutExtensions46
    {
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return new TweenerCore<Vector2, Vector2, VectorOptions>(target, () => target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration, (s, e, t) => Lerp(s, e, t, snapping));
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return new TweenerCore<Vector2, Vector2, VectorOptions>(target, () => target.anchoredPosition,
                x => { Vector2 p = target.anchoredPosition; p.x = x.x; target.anchoredPosition = p; },
                new Vector2(endValue, 0f), duration, (s, e, t) => Lerp(s, e, t, snapping));
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return new TweenerCore<Vector2, Vector2, VectorOptions>(target, () => target.anchoredPosition,
                x => { Vector2 p = target.anchoredPosition; p.y = x.y; target.anchoredPosition = p; },
                new Vector2(0f, endValue), duration, (s, e, t) => Lerp(s, e, t, snapping));
        }

        public static TweenerCore<float, float, FloatOptions> DOFillAmount(this Image target, float endValue, float duration)
        {
            endValue = Math.Clamp(endValue, 0f, 1f);
            return new TweenerCore<float, float, FloatOptions>(target, () => target.fillAmount, x => target.fillAmount = x, endValue, duration, (s, e, t) => s + (e - s) * t);
        }

        private static Vector2 Lerp(Vector2 s, Vector2 e, float t, bool snapping)
        {
            Vector2 v = s + (e - s) * t;
            return snapping ? new Vector2(Mathf.Round(v.x), Mathf.Round(v.y)) : v;
        }
    }

    public static class ShortcutExtensionsTMPText
    {
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this TextMeshPro target, float endValue, float duration)
        {
            return new TweenerCore<Color, Color, ColorOptions>(target, () => target.color,
                x => { Color c = target.color; c.a = x.a; target.color = c; },
                new Color(0f, 0f, 0f, endValue), duration, ShortcutExtensions43.FadeLerp);
        }
    }
}

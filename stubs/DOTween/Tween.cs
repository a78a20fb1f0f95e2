// Stand-in for DOTween's tween types (DG.Tweening Tween/Tweener, DG.Tweening.Core TweenerCore, their enums and option types).
using System;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InOutSine, OutSine, InQuart, InOutQuart, InOutQuad }
    public enum RotateMode { Fast, FastBeyond360 }
    public enum PathType { Linear, CatmullRom }

    // Eases are kept but every tween runs linearly.
    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal float duration;
        internal float elapsed;
        internal bool started;
        internal bool active = true;
        internal Ease ease = Ease.Linear;
        internal TweenCallback onComplete;

        internal abstract void Startup();
        internal abstract void Apply(float t);

        // Advances by dt; false once the tween is done or dead.
        internal void Advance(float dt)
        {
            if (!active)
                return;
            if (target == null)
            {
                active = false;
                return;
            }
            if (!started)
            {
                started = true;
                Startup();
            }
            elapsed += dt;
            Apply(duration <= 0f ? 1f : Math.Min(1f, elapsed / duration));
            if (elapsed >= duration)
            {
                active = false;
                onComplete?.Invoke();
            }
        }
    }

    public abstract class Tweener : Tween { }
}

namespace DG.Tweening.Plugins.Options
{
    public struct VectorOptions { }
    public struct FloatOptions { }
    public struct ColorOptions { }
    public struct QuaternionOptions { }
    public struct PathOptions { }
}

namespace DG.Tweening.Core
{
    // Tweens a T1 value read by getter from its value at start towards endValue; lerp(start, end, t) gives the value at t.
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        private readonly Func<T1> getter;
        private readonly Action<T1> setter;
        private readonly Func<T1, T2, float, T1> lerp;
        private readonly T2 endValue;
        private T1 startValue;

        internal TweenerCore(UnityEngine.Object target, Func<T1> getter, Action<T1> setter, T2 endValue, float duration, Func<T1, T2, float, T1> lerp)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
            TweenRunner.Add(this);
        }

        internal override void Startup() { startValue = getter(); }
        internal override void Apply(float t) { setter(lerp(startValue, endValue, t)); }
    }
}

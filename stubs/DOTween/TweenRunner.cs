// Stand-in for DOTween's update loop: the engine's frame loop calls Update(dt) after coroutines, Reset() on Engine.Reset.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    internal static class TweenRunner
    {
        private static readonly List<Tween> s_Tweens = new List<Tween>();

        internal static void Add(Tween tween) { s_Tweens.Add(tween); }

        // Runs over a snapshot, so callbacks may create, complete or kill tweens; new ones start next frame.
        internal static void Update(float dt)
        {
            foreach (Tween tween in s_Tweens.ToArray())
            {
                try
                {
                    tween.Advance(dt);
                }
                catch (Exception e)
                {
                    tween.active = false;
                    Debug.LogException(e);
                }
            }
            s_Tweens.RemoveAll(x => !x.active);
        }

        internal static void Reset() { s_Tweens.Clear(); }
    }
}

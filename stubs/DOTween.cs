// Stand-in for DOTween (DG.Tweening), the tween engine the game's scripts call: float tweens and
// the Transform shortcuts they use, with play, pause, backwards, loops, eases and autokill. A hidden
// "[DOTween]" object's Update advances every tween by scaled time each frame, as DOTween does in Unity.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);

    public enum Ease { Linear, OutQuad }

    public enum LoopType { Incremental }

    public enum RotateMode { Fast }

    public static class DOTween
    {
        public static Tween To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float start = 0;
            return new Tween(null, duration, () => start = getter(), p => setter(start + (endValue - start) * (float)p));
        }
    }

    /// <summary>
    /// Plays as soon as it is made; its first update captures the start value. Progress p is the
    /// loop number plus the eased time in that loop, so each loop adds the change again.
    /// </summary>
    public class Tween
    {
        readonly Transform target;
        readonly float duration;
        readonly Action startup;
        readonly Action<double> apply;
        Ease ease = Ease.OutQuad;
        int loops = 1, loop;
        float elapsed;
        bool autoKill = true, playing = true, backwards, started;
        internal bool killed;

        internal Tween(Transform target, float duration, Action startup, Action<double> apply)
        {
            this.target = target;
            this.duration = Math.Max(duration, 1e-4f);
            this.startup = startup;
            this.apply = apply;
            TweenRunner.Add(this);
        }

        public Tween SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        /// <summary>-1 repeats forever.</summary>
        public Tween SetLoops(int loops, LoopType loopType)
        {
            this.loops = loops < 0 ? -1 : Math.Max(loops, 1);
            return this;
        }

        /// <summary>False keeps the tween once finished, so it can be played again.</summary>
        public Tween SetAutoKill(bool autoKill)
        {
            this.autoKill = autoKill;
            return this;
        }

        public Tween Pause()
        {
            playing = false;
            return this;
        }

        /// <summary>Goes on in the direction it last had; a killed tween stays dead.</summary>
        public Tween Play()
        {
            playing = !killed;
            return this;
        }

        public Tween PlayForward()
        {
            backwards = false;
            return Play();
        }

        /// <summary>Runs back from where it is toward its start value.</summary>
        public Tween PlayBackwards()
        {
            backwards = true;
            return Play();
        }

        internal void Step(float dt)
        {
            if (target is not null && target == null)
            {
                // safe mode: the target was destroyed
                killed = true;
                return;
            }
            if (!playing)
                return;
            if (backwards ? loop == 0 && elapsed <= 0 : loops > 0 && loop == loops - 1 && elapsed >= duration)
            {
                playing = false;
                return;
            }
            if (!started)
            {
                started = true;
                startup?.Invoke();
            }
            bool complete = false;
            elapsed += backwards ? -dt : dt;
            if (elapsed >= duration)
            {
                int n = (int)(elapsed / duration);
                complete = loops > 0 && loop + n >= loops;
                loop = complete ? loops - 1 : loop + n;
                elapsed = complete ? duration : elapsed - n * duration;
            }
            else if (elapsed < 0)
            {
                int n = (int)Math.Ceiling(-elapsed / duration);
                bool atStart = loop < n;
                loop = atStart ? 0 : loop - n;
                elapsed = atStart ? 0 : elapsed + n * duration;
            }
            float t = Mathf.Clamp01(elapsed / duration);
            apply(loop + (ease == Ease.Linear ? t : t * (2 - t)));
            if (complete || (backwards && loop == 0 && elapsed <= 0))
            {
                playing = false;
                killed = complete && autoKill;
            }
        }
    }

    /// <summary>The hidden object whose Update advances the tweens; made again once destroyed.</summary>
    class TweenRunner : MonoBehaviour
    {
        static TweenRunner current;
        readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween tween)
        {
            // Unity's == null is also true once destroyed: the old scene's tweens go with it
            if (current == null)
                current = new GameObject("[DOTween]").AddComponent<TweenRunner>();
            current.tweens.Add(tween);
        }

        void Update()
        {
            foreach (Tween tween in tweens.ToArray())
                tween.Step(Time.deltaTime);
            tweens.RemoveAll(tween => tween.killed);
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>Adds its change to the current rotation each update, so it mixes with others.</summary>
        public static Tween DOBlendableLocalRotateBy(this Transform target, Vector3 byValue, float duration, RotateMode mode)
        {
            double last = 0;
            return new Tween(target, duration, null, p =>
            {
                target.localRotation *= Quaternion.Euler(byValue * (float)(p - last));
                last = p;
            });
        }

        /// <summary>Adds its change to the current position each update.</summary>
        public static Tween DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping)
        {
            Vector3 last = Vector3.zero;
            return new Tween(target, duration, null, p =>
            {
                Vector3 v = Snap(byValue * (float)p, snapping);
                target.localPosition += v - last;
                last = v;
            });
        }

        /// <summary>The shortest way to Quaternion.Euler(endValue), ending exactly on it.</summary>
        public static Tween DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Quaternion start = Quaternion.identity, end = Quaternion.Euler(endValue);
            return new Tween(target, duration, () => start = target.localRotation,
                p => target.localRotation = p >= 1 ? end : Quaternion.Slerp(start, end, (float)p));
        }

        public static Tween DOScaleX(this Transform target, float endValue, float duration)
        {
            float start = 0;
            return new Tween(target, duration, () => start = target.localScale.x, p =>
            {
                Vector3 s = target.localScale;
                target.localScale = new Vector3(start + (endValue - start) * (float)p, s.y, s.z);
            });
        }

        public static Tween DOShakePosition(this Transform target, float duration, float strength, int vibrato, float randomness, bool snapping, bool fadeOut)
        {
            Vector3 start = Vector3.zero;
            Vector3[] path = ShakePath(duration, strength, vibrato, randomness, fadeOut);
            return new Tween(target, duration, () => start = target.localPosition,
                p => target.localPosition = start + Snap(Along(path, p), snapping));
        }

        public static Tween DOShakeScale(this Transform target, float duration, float strength, int vibrato, float randomness, bool fadeOut)
        {
            Vector3 start = Vector3.one;
            Vector3[] path = ShakePath(duration, strength, vibrato, randomness, fadeOut);
            return new Tween(target, duration, () => start = target.localScale, p => target.localScale = start + Along(path, p));
        }

        /// <summary>
        /// Offsets from the start value: zero, then vibrato shakes a second (at least one), each
        /// heading back across the start turned by up to randomness degrees, then zero again.
        /// </summary>
        static Vector3[] ShakePath(float duration, float strength, int vibrato, float randomness, bool fadeOut)
        {
            int shakes = Math.Max(1, (int)Math.Round(duration * vibrato));
            Vector3[] path = new Vector3[shakes + 2];
            Vector3 dir = Turn(180) * new Vector3(1, 0, 0);
            for (int i = 1; i <= shakes; i++)
            {
                dir = Turn(randomness) * -dir;
                path[i] = dir * strength * (fadeOut ? 1 - (i - 1f) / shakes : 1);
            }
            return path;
        }

        static Quaternion Turn(float degrees)
        {
            float R() => UnityEngine.Random.Range(-degrees, degrees);
            return Quaternion.Euler(R(), R(), R());
        }

        /// <summary>The point on the path at the fraction of p within its loop (straight between points).</summary>
        static Vector3 Along(Vector3[] path, double p)
        {
            float f = (float)(p - Math.Floor(p)) * (path.Length - 1);
            int i = Math.Min((int)f, path.Length - 2);
            return Vector3.Lerp(path[i], path[i + 1], f - i);
        }

        static Vector3 Snap(Vector3 v, bool snapping) => snapping ? new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z)) : v;
    }
}

// Stand-in for DOTween: sequences of intervals, callbacks and the three transform tweens the game
// uses, advanced with game time by a "[DOTween]" object kept across scenes, as the real library
// keeps its own. A tween plays as part of a sequence (every tween here is appended to one); a
// sequence whose tween's target was destroyed is killed.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, OutQuart }

    public enum RotateMode { WorldAxisAdd }

    public delegate void TweenCallback();

    public class Tween
    {
        internal bool killed;

        public void Kill() { killed = true; }
    }

    public class Tweener : Tween
    {
        internal Transform target;
        internal float duration;
        /// <summary>
        /// The ease starts at Linear when SetEase isn't called; DOTween's default ease is OutQuad.
        /// </summary>
        internal Ease ease;
        internal System.Action begin;
        internal System.Action<float> apply;
        bool begun;

        internal void Goto(float time)
        {
            if (!begun) begin();
            begun = true;
            float t = duration > 0 ? Mathf.Clamp01(time / duration) : 1;
            apply(ease == Ease.OutQuart ? 1 - (1 - t) * (1 - t) * (1 - t) * (1 - t) : t);
        }

        internal void Rewind() { begun = false; }
    }

    public class Sequence : Tween
    {
        readonly List<(float start, Tweener tween, TweenCallback callback)> items = new List<(float, Tweener, TweenCallback)>();
        readonly HashSet<int> done = new HashSet<int>();
        float duration, elapsed;
        int loops = 1;

        public Sequence Append(Tween tween)
        {
            // Only a Tweener can be appended here, and a nested Sequence throws
            // InvalidCastException. DOTween allows appending a Sequence.
            var tweener = (Tweener)tween;
            items.Add((duration, tweener, null));
            duration += tweener.duration;
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            items.Add((duration, null, callback));
            return this;
        }

        public Sequence SetLoops(int loops)
        {
            // Only -1 repeats here; any other count plays once and then kills the sequence.
            // DOTween plays it that many times.
            this.loops = loops;
            return this;
        }

        internal bool TargetGone
        {
            get { return items.Exists(item => item.tween != null && item.tween.target.gameObject.destroyed); }
        }

        internal void Advance(float deltaTime)
        {
            elapsed += deltaTime;
            while (!killed)
            {
                for (int i = 0; i < items.Count && !killed; i++)
                {
                    var item = items[i];
                    if (elapsed < item.start) break;
                    if (done.Contains(i)) continue;
                    if (item.tween != null) item.tween.Goto(elapsed - item.start);
                    if (item.tween == null || elapsed >= item.start + item.tween.duration) done.Add(i);
                    if (item.callback != null) item.callback();
                }
                if (elapsed < duration) return;
                if (loops != -1 || duration <= 0)
                {
                    killed = true;
                    return;
                }
                // A loop starts again from its beginning, with the time left over.
                elapsed -= duration;
                done.Clear();
                foreach (var item in items) item.tween?.Rewind();
            }
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence()
        {
            var sequence = new Sequence();
            DOTweenComponent.Instance.sequences.Add(sequence);
            return sequence;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tweener
        {
            tween.ease = ease;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            float applied = 0;
            return new Tweener
            {
                target = target, duration = duration,
                begin = () => applied = 0,
                apply = f =>
                {
                    target.rotation = Quaternion.Euler(endValue * (f - applied)) * target.rotation;
                    applied = f;
                }
            };
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return new Tweener
            {
                target = target, duration = duration,
                begin = () => from = target.position,
                apply = f => target.position = Vector3.Lerp(from, endValue, f)
            };
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return new Tweener
            {
                target = target, duration = duration,
                begin = () => from = target.localScale,
                apply = f => target.localScale = Vector3.Lerp(from, Vector3.one * endValue, f)
            };
        }
    }

    class DOTweenComponent : MonoBehaviour
    {
        internal readonly List<Sequence> sequences = new List<Sequence>();
        static DOTweenComponent instance;

        internal static DOTweenComponent Instance
        {
            get
            {
                if (instance == null || instance.gameObject.destroyed)
                {
                    var go = new GameObject("[DOTween]");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<DOTweenComponent>();
                }
                return instance;
            }
        }

        void Update()
        {
            foreach (var sequence in sequences.ToArray())
            {
                if (!sequence.killed && !sequence.TargetGone) sequence.Advance(Time.deltaTime);
                if (sequence.killed || sequence.TargetGone) sequences.Remove(sequence);
            }
        }
    }
}

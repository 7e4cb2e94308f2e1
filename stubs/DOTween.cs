// Stand-in for DOTween (DG.Tweening): a small tween engine with sequences and loops, ticked each frame
// by one behaviour that DOTween.Init creates and keeps across scenes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum LoopType { Yoyo }

    public enum RotateMode { Fast }

    public class Tween
    {
        internal float duration, elapsed;
        internal int loops = 1;
        internal bool yoyo;
        Func<Action<float>> begin;
        Action<float> apply;

        // begin reads the start value when the tween is first reached and returns what sets a progress from 0 to 1.
        internal Tween(float duration, Func<Action<float>> begin)
        {
            this.duration = duration;
            this.begin = begin;
            DOTween.tweens.Add(this);
        }

        // Goes to a time since the tween began; true once all its loops are over.
        internal bool Goto(float time)
        {
            var pass = (int)(time / duration);
            var over = loops >= 0 && pass >= loops;
            if (over) pass = loops - 1;
            var progress = over ? 1 : time / duration - pass;
            Progress(yoyo && pass % 2 == 1 ? 1 - progress : progress);
            return over;
        }

        internal virtual void Progress(float progress) => (apply ??= begin())(progress);
    }

    public class Sequence : Tween
    {
        List<Tween> parts = new List<Tween>();

        internal Sequence() : base(0, null) { }

        public Sequence Append(Tween tween)
        {
            DOTween.tweens.Remove(tween);
            parts.Add(tween);
            duration += tween.duration;
            return this;
        }

        internal override void Progress(float progress)
        {
            var time = progress * duration;
            foreach (var part in parts)
            {
                if (time < 0) break;
                part.Progress(Math.Min(time / part.duration, 1));
                time -= part.duration;
            }
        }
    }

    public static class DOTween
    {
        internal static List<Tween> tweens = new List<Tween>();
        static bool initialized;

        /// <summary>
        /// Tweens advance only after Init has made this ticker, whereas DOTween itself initializes
        /// with default settings when the first tween is created, without a call to Init.
        /// </summary>
        public static void Init()
        {
            if (initialized) return;
            initialized = true;
            var ticker = new GameObject("[DOTween]");
            ticker.AddComponent<Ticker>();
            UnityEngine.Object.DontDestroyOnLoad(ticker);
        }

        public static Sequence Sequence() => new DG.Tweening.Sequence();
    }

    class Ticker : MonoBehaviour
    {
        void Update()
        {
            foreach (var tween in DOTween.tweens.ToList())
                if (tween.Goto(tween.elapsed += Time.deltaTime)) DOTween.tweens.Remove(tween);
        }
    }

    public static class ShortcutExtensions
    {
        public static T SetLoops<T>(this T tween, int loops, LoopType loopType) where T : Tween
        {
            tween.loops = loops;
            tween.yoyo = loopType == LoopType.Yoyo;
            return tween;
        }

        /// <summary>
        /// The mode is ignored: each Euler angle goes linearly from its start to its end, unlike
        /// DOTween's Fast mode, which turns the shortest way.
        /// </summary>
        public static Tween DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode) =>
            new Tween(duration, () => { var from = target.eulerAngles; return p => target.eulerAngles = Lerp(from, endValue, p); });

        public static Tween DOScale(this Transform target, float endValue, float duration) =>
            new Tween(duration, () => { var from = target.localScale; return p => target.localScale = Lerp(from, new Vector3(endValue, endValue, endValue), p); });

        public static Tween DOFade(this Image target, float endValue, float duration) =>
            new Tween(duration, () => { var from = target.color.a; return p => target.color.a = from + (endValue - from) * p; });

        static Vector3 Lerp(Vector3 a, Vector3 b, float p) => new Vector3(a.x + (b.x - a.x) * p, a.y + (b.y - a.y) * p, a.z + (b.z - a.z) * p);
    }
}

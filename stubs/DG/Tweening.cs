// A small working replacement of DOTween (DG.Tweening): the calls the game makes. Tweens interpolate
// their target over the engine's frame time with the named eases, loops, delays and ids; sequences own
// the tweens inserted into them; everything autoplays, driven by a hidden updater object that the
// replacement makes itself. A tween whose target was destroyed stops quietly.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);

    /// <summary>
    /// Only these eases exist here; DOTween offers many more, such as its elastic and bounce
    /// families.
    /// </summary>
    public enum Ease { Unset, Linear, InSine, OutSine, InQuad, OutQuad, OutExpo, InBack, OutBack }

    public enum LoopType { Restart, Yoyo }

    public abstract class Tween
    {
        internal object target;
        internal object id;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal bool killed, started, completed;
        internal float position;
        internal bool nested;

        internal abstract float Duration { get; }
        internal abstract void Startup();
        internal abstract void Apply(float time);
        internal float FullDuration => loops < 0 ? float.PositiveInfinity : delay + Duration * loops;

        internal bool TargetGone => target is Object o && !o;

        /// <summary>Moves the tween to the given time since it was made (its delay included).</summary>
        internal void Goto(float time)
        {
            position = time;
            if (killed || time < delay) return;
            if (!started) { started = true; Startup(); }
            float d = Duration, local = time - delay;
            if (loops >= 0 && local >= d * loops)
            {
                Apply(loops % 2 == 0 && loopType == LoopType.Yoyo ? 0 : d);
                if (completed) return;
                completed = true;
                Callback(onComplete);
                if (!nested) Kill();
                return;
            }
            if (d <= 0) return;
            int loop = (int)(local / d);
            float within = local - loop * d;
            Apply(loopType == LoopType.Yoyo && loop % 2 == 1 ? d - within : within);
        }

        internal static void Callback(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { StandIn.Host.Fail(e); }
        }

        /// <summary>Stops the tween; with complete, it first jumps to its end and calls back.</summary>
        public void Kill(bool complete = false)
        {
            if (killed) return;
            if (complete && loops >= 0) Goto(FullDuration);
            killed = true;
        }
    }

    public class Tweener : Tween
    {
        readonly float _duration;
        readonly Action _startup;
        readonly Action<float> _apply;

        internal Tweener(object target, float duration, Action startup, Action<float> apply)
        {
            this.target = target;
            _duration = duration;
            _startup = startup;
            _apply = apply;
            DOTween.Add(this);
        }

        internal override float Duration => _duration;
        internal override void Startup() => _startup();
        internal override void Apply(float time)
        {
            if (!TargetGone) _apply(Eases.Evaluate(ease, _duration <= 0 ? 1 : time / _duration));
        }

        internal static Tweener Make<T>(object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp)
        {
            T start = default;
            return new Tweener(target, duration, () => start = get(), p => set(lerp(start, end, p)));
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> _items = new List<(float, Tween)>();

        internal Sequence() { ease = Ease.Linear; DOTween.Add(this); }

        internal override float Duration => _items.Count == 0 ? 0 : _items.Max(i => i.at + i.tween.FullDuration);
        internal override void Startup() { }

        internal override void Apply(float time)
        {
            foreach (var (at, tween) in _items)
            {
                if (time < at && !tween.started) continue;
                if (tween.TargetGone) continue;
                if (tween.completed && time >= at + tween.FullDuration) continue;
                tween.completed = false;
                tween.Goto(Math.Max(0, time - at));
            }
        }

        /// <summary>
        /// Insert is the only way to add to a sequence here, whereas DOTween also offers Append,
        /// Join, Prepend and intervals.
        /// </summary>
        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.Remove(t);
            t.nested = true;
            _items.Add((atPosition, t));
            return this;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class DOTween
    {
        static readonly List<Tween> _tweens = new List<Tween>();
        static DOTweenComponent _updater;

        internal static void Add(Tween t)
        {
            if (_updater == null)
            {
                _tweens.Clear();
                var go = new GameObject("[DOTween]");
                _updater = go.AddComponent<DOTweenComponent>();
                Object.DontDestroyOnLoad(go);
            }
            _tweens.Add(t);
        }

        internal static void Remove(Tween t) => _tweens.Remove(t);

        internal static void Update(float dt)
        {
            foreach (var t in _tweens.ToArray())
            {
                if (!t.killed && t.TargetGone) t.killed = true;
                if (!t.killed) t.Goto(t.position + dt);
            }
            _tweens.RemoveAll(t => t.killed);
        }

        public static Sequence Sequence() => new Sequence();

        /// <summary>Kills the tweens with this id or this target.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            var hit = _tweens.Where(t => !t.killed && (Equals(t.id, targetOrId) || Equals(t.target, targetOrId))).ToList();
            foreach (var t in hit) t.Kill(complete);
            return hit.Count;
        }

        /// <summary>
        /// Only the Vector3 form of To exists here, whereas DOTween also tweens floats, colours and
        /// other types through getter and setter pairs.
        /// </summary>
        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            Tweener.Make<Vector3>(null, () => getter(), v => setter(v), endValue, duration, Vector3.Lerp);
    }

    static class Eases
    {
        const float Back = 1.70158f;

        internal static float Evaluate(Ease ease, float p)
        {
            p = Math.Clamp(p, 0, 1);
            switch (ease)
            {
                case Ease.Linear: return p;
                case Ease.InSine: return 1 - (float)Math.Cos(p * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(p * Math.PI / 2);
                case Ease.InQuad: return p * p;
                case Ease.OutExpo: return p >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * p);
                case Ease.InBack: return p * p * ((Back + 1) * p - Back);
                case Ease.OutBack: { float q = p - 1; return q * q * ((Back + 1) * q + Back) + 1; }
                default: return -p * (p - 2);
            }
        }
    }

    public static class ShortcutExtensions
    {
        static Quaternion Slerp(Quaternion a, Quaternion b, float t) => Quaternion.Slerp(a, b, t);
        static float Lerp(float a, float b, float t) => a + (b - a) * t;

        /// <summary>
        /// The snapping argument is ignored here and in every other shortcut below that takes it,
        /// whereas DOTween with snapping rounds the tweened values to whole numbers.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            Tweener.Make(t, () => t.position, v => t.position = v, endValue, duration, Vector3.Lerp);
        public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false) =>
            Tweener.Make(t, () => t.position.x, v => t.position = new Vector3(v, t.position.y, t.position.z), endValue, duration, Lerp);
        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false) =>
            Tweener.Make(t, () => t.position.y, v => t.position = new Vector3(t.position.x, v, t.position.z), endValue, duration, Lerp);
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            Tweener.Make(t, () => t.localPosition, v => t.localPosition = v, endValue, duration, Vector3.Lerp);
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false) =>
            Tweener.Make(t, () => t.localPosition.x, v => t.localPosition = new Vector3(v, t.localPosition.y, t.localPosition.z), endValue, duration, Lerp);
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            Tweener.Make(t, () => t.localScale, v => t.localScale = v, endValue, duration, Vector3.Lerp);
        public static Tweener DOScale(this Transform t, float endValue, float duration) =>
            t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        public static Tweener DOScaleX(this Transform t, float endValue, float duration) =>
            Tweener.Make(t, () => t.localScale.x, v => t.localScale = new Vector3(v, t.localScale.y, t.localScale.z), endValue, duration, Lerp);
        public static Tweener DOScaleY(this Transform t, float endValue, float duration) =>
            Tweener.Make(t, () => t.localScale.y, v => t.localScale = new Vector3(t.localScale.x, v, t.localScale.z), endValue, duration, Lerp);
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration) =>
            t.DORotateQuaternion(Quaternion.Euler(endValue), duration);
        public static Tweener DORotateQuaternion(this Transform t, Quaternion endValue, float duration) =>
            Tweener.Make(t, () => t.rotation, v => t.rotation = v, endValue, duration, Slerp);
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration) =>
            t.DOLocalRotateQuaternion(Quaternion.Euler(endValue), duration);
        public static Tweener DOLocalRotateQuaternion(this Transform t, Quaternion endValue, float duration) =>
            Tweener.Make(t, () => t.localRotation, v => t.localRotation = v, endValue, duration, Slerp);
        public static Tweener DOColor(this SpriteRenderer r, Color endValue, float duration) =>
            Tweener.Make(r, () => r.color, v => r.color = v, endValue, duration, Color.Lerp);
        public static Tweener DOColor(this Graphic g, Color endValue, float duration) =>
            Tweener.Make(g, () => g.color, v => g.color = v, endValue, duration, Color.Lerp);
        public static Tweener DOFillAmount(this Image image, float endValue, float duration) =>
            Tweener.Make(image, () => image.fillAmount, v => image.fillAmount = v, endValue, duration, Lerp);
        public static Tweener DOHorizontalNormalizedPos(this ScrollRect s, float endValue, float duration, bool snapping = false) =>
            Tweener.Make(s, () => s.horizontalNormalizedPosition, v => s.horizontalNormalizedPosition = v, endValue, duration, Lerp);

        /// <summary>Kills the tweens whose target is this component.</summary>
        public static int DOKill(this Component c, bool complete = false) => DOTween.Kill(c, complete);
    }
}

namespace DG.Tweening.Core
{
    /// <summary>The hidden object whose update drives every tween.</summary>
    public class DOTweenComponent : MonoBehaviour
    {
        void Update() => DOTween.Update(Time.deltaTime);
    }
}

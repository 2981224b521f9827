// Replacement for the DOTween tween library (DG.Tweening): the tween settings and the DO shortcuts on engine objects.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum RotateMode
    {
        WorldAxisAdd
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T tween, float delay) where T : Tween
        {
            tween.delay = delay;
            return tween;
        }

        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }

        // -1 loops forever.
        public static T SetLoops<T>(this T tween, int loops) where T : Tween
        {
            tween.loops = loops < 0 ? -1 : System.Math.Max(loops, 1);
            return tween;
        }

        // True runs the tween on unscaled time, so it moves while the game is paused.
        public static T SetUpdate<T>(this T tween, bool isIndependentUpdate) where T : Tween
        {
            tween.unscaled = isIndependentUpdate;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(target, duration, () => from = target.anchoredPosition.x,
                t => target.anchoredPosition = new Vector2(TweenRunner.Lerp(from, endValue, t), target.anchoredPosition.y));
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(target, duration, () => from = target.anchoredPosition.y,
                t => target.anchoredPosition = new Vector2(target.anchoredPosition.x, TweenRunner.Lerp(from, endValue, t)));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return new Tweener(target, duration, () => from = target.localScale,
                t => target.localScale = new Vector3(TweenRunner.Lerp(from.x, endValue, t),
                    TweenRunner.Lerp(from.y, endValue, t), TweenRunner.Lerp(from.z, endValue, t)));
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return new Tweener(target, duration, () => from = target.position,
                t => target.position = new Vector3(TweenRunner.Lerp(from.x, endValue.x, t),
                    TweenRunner.Lerp(from.y, endValue.y, t), TweenRunner.Lerp(from.z, endValue.z, t)));
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(target, duration, () => from = target.position.y,
                t => target.position = new Vector3(target.position.x, TweenRunner.Lerp(from, endValue, t), target.position.z));
        }

        // WorldAxisAdd turns the object by the given angles on top of its rotation at the start.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            // mode is never read, so every call turns as WorldAxisAdd, the one mode this enum
            // offers; DOTween's own DORotate also has other modes, with Fast as its default.
            Quaternion from = Quaternion.identity;
            return new Tweener(target, duration, () => from = target.rotation,
                t => target.rotation = Quaternion.Euler(endValue.x * t, endValue.y * t, endValue.z * t) * from);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(target, duration, () => from = target.color.a,
                t => target.color = new Color(target.color.r, target.color.g, target.color.b, TweenRunner.Lerp(from, endValue, t)));
        }

        public static Tweener DOFade(this Material target, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(target, duration, () => from = target.color.a,
                t => target.color = new Color(target.color.r, target.color.g, target.color.b, TweenRunner.Lerp(from, endValue, t)));
        }

        // Fades an audio source's volume.
        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(target, duration, () => from = target.volume,
                t => target.volume = TweenRunner.Lerp(from, endValue, t));
        }

        public static Tweener DOValue(this Slider target, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(target, duration, () => from = target.value,
                t => target.value = TweenRunner.Lerp(from, endValue, t));
        }
    }
}

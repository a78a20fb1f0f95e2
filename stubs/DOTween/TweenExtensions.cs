// Stand-in for DOTween's TweenSettingsExtensions (SetEase, OnComplete) and TweenExtensions (Kill).
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        // Stops the tween where it is, without its OnComplete; a null tween does nothing.
        public static void Kill(this Tween t)
        {
            if (t == null)
                return;
            t.active = false;
            t.onComplete = null;
        }
    }
}

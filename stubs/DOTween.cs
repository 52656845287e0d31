// Stand-in for DOTween (DG.Tweening): DOScale and DOMove reach the end value over the duration on
// the frame loop, in unscaled time after SetUpdate(true). Written from the game's calls.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public class Tween
    {
        internal bool isIndependentUpdate;
    }

    public class Tweener : Tween
    {
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Run(target, target.localScale, endValue, duration, value => target.localScale = value);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Run(target, target.position, endValue, duration, value => target.position = value);
        }

        private static Tweener Run(Transform target, Vector3 start, Vector3 end, float duration, Action<Vector3> apply)
        {
            Tweener tween = new Tweener();
            float elapsed = 0;
            Engine.frameTasks.Add(() =>
            {
                if (target == null)
                {
                    return false;
                }
                elapsed += tween.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
                apply(Vector3.Lerp(start, end, duration <= 0 ? 1 : elapsed / duration));
                return elapsed < duration;
            });
            return tween;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetUpdate<T>(this T tween, bool isIndependentUpdate) where T : Tween
        {
            tween.isIndependentUpdate = isIndependentUpdate;
            return tween;
        }
    }

    // Named by GameController's using; the game calls none of its members.
    public static class TweenExtensions
    {
    }
}

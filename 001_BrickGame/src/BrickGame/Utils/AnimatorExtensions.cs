/*
 * Extension helpers for animation: getting or adding an AnimatorPlayController on a GameObject,
 * and reading animation lengths either from the state playing now or from the controller's clip
 * list. The length lookups return 0 instead of throwing when the name does not match.
 */
using UnityEngine;

namespace BrickGame.Utils
{
    public static class AnimatorExtensions
    {
        /// <summary>
        /// The component is added only when absent, so repeated calls reuse one controller per
        /// GameObject.
        /// </summary>
        public static AnimatorPlayController GetAnimatorController(this GameObject gameObject)
        {
            var animCtrl = gameObject.GetComponent<AnimatorPlayController>();
            if (animCtrl == null)
            {
                animCtrl = gameObject.AddComponent<AnimatorPlayController>();
            }

            return animCtrl;
        }

        /// <summary>
        /// 获取当前指定动画的播放时间
        /// </summary>
        public static float GetCurrentAnimTime(this Animator animator, string aniName, int layer = 0)
        {
            // Returns the current state's length only when its name matches. A state that a
            // pending transition is heading to counts as next, not current, so it gives 0.
            var stateInfo = animator.GetCurrentAnimatorStateInfo(layer);
            // 检查当前播放的动画是否是指定名称的动画
            if (stateInfo.IsName(aniName))
            {
                return stateInfo.length;
            }

            return 0f;
        }

        /// <summary>
        /// 根据动画名称获取动画剪辑的长度（用于查询动画时间）
        /// </summary>
        public static float GetClipLength(this Animator animator, string clipName, int layer = 0)
        {
            if (animator == null)
            {
                Debug.LogWarning("Animator is null");
                return 0f;
            }
    
            RuntimeAnimatorController controller = animator.runtimeAnimatorController;
            if (controller == null)
            {
                Debug.LogWarning("RuntimeAnimatorController not assigned");
                return 0f;
            }
    
            // 遍历所有动画剪辑查找指定名称
            AnimationClip[] clips = controller.animationClips;
            foreach (AnimationClip clip in clips)
            {
                // Matches the whole name without regard to case, so "run" finds "Run" but not
                // "RunFast".
                if (clip.name.Equals(clipName, System.StringComparison.OrdinalIgnoreCase))
                {
                    return clip.length;
                }
            }
    
            Debug.LogWarning($"Clip '{clipName}' not found");
            return 0f;
        }

        /// <summary>
        /// 某层是否存在
        /// </summary>
        private static bool HasLayer(this Animator animator, int layerIndex)
        {
            // True only when the index is below layerCount and the layer's weight is above zero,
            // so a layer that exists with weight 0 counts as absent.
            return animator.layerCount > layerIndex && animator.GetLayerWeight(layerIndex) > 0;
        }
    }
}

/*
 * Returns a block's animator to idle after a hit clip ends. Each LateUpdate checks whether the
 * current clip has played through, and if layer 0 is in one of the two hit states it plays the
 * matching idle state.
 */
using BrickGame.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BrickGame.Battle
{
    /// <summary>
    /// 播放被打见的方块，自动回到idle
    /// </summary>
    public class BackToIdleAuto : MonoBehaviour
    {
        AnimatorPlayController m_animatorP;

        private void Awake()
        {
            m_animatorP = AnimatorExtensions.GetAnimatorController(gameObject);
        }

        private void LateUpdate()
        {
            // A normalized time of 1 or more means the clip has played through once. Shorter times
            // leave the state alone.
            if (m_animatorP.GetNormalizedTime() >= 1.0f)
            {
                var stateInfo=m_animatorP.Animator.GetCurrentAnimatorStateInfo(0) ;
                //回到idle
                if (stateInfo.IsName("block_behit"))
                {
                    m_animatorP.Play("block_nor_idle", 0f, 0);
                }
                else if (stateInfo.IsName("block_guard_behit"))
                {
                    m_animatorP.Play("block_guard_idle", 0f, 0);
                }
            }
        }
    }
}

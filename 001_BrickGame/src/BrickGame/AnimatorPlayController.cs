/*
 * Wraps the sibling Animator so it can play states by name, report clip lengths and raise
 * onFinished once the current state on layer 0 reaches its end. Play enables the Animator and
 * clears the finished flag. LateUpdate then polls normalized time each frame, and at 1 or more it
 * sets the flag, so the callback fires once per play. Stop disables the Animator and marks it
 * finished. Start calls Stop unless autoPlay is set or Play already ran. OnAnimEvent passes an id
 * on to OnAnimEventCallBack.
 */
using System;
using BrickGame.Utils;
using UnityEngine;

namespace BrickGame
{
[RequireComponent(typeof(Animator))]
public class AnimatorPlayController : MonoBehaviour
{
    #region Variables

    private Animator m_Animator;
    private bool m_IsFinished;
    public bool autoPlay = false;
    public Action<AnimatorPlayController> onFinished;
    public Action<int> OnAnimEventCallBack;

    /// <summary>
    /// Fetched lazily, so callers that run before Awake still get the component.
    /// </summary>
    public  Animator Animator
    {
        get
        {
            if (m_Animator == null)
            {
                m_Animator = GetComponent<Animator>();
            }

            return m_Animator;
        }
    }

    private bool m_Playing;

    #endregion

    #region Unity’s Common Lifecycle Methods

    private void Awake()
    {
        m_IsFinished = false;
        if (!Animator)
        {
            Debug.LogError("Animator is not available on " + name + " game object. Destroying AnimatorPlayController component.", this);
            // Removing the component stops its lifecycle methods, so LateUpdate never polls a
            // missing Animator.
            Destroy(this);
            return;
        }
    }

    public void Start()
    {
        // Play called before Start sets m_Playing, so in that case the Animator is left running.
        if (autoPlay == false && m_Playing == false)
        {
            Stop();
        }
    }

    public string GetPlayingName()
    {
        var clipinfos = Animator.GetCurrentAnimatorClipInfo(0);
        if (clipinfos.Length == 0)
        {
            return null;
        }

        return clipinfos[0].clip.name;
    }

    public float GetAnimTime(string aniName, int layer = 0)
    {
        return Animator.GetClipLength(aniName);
    }

    /// <summary>
    /// Matches by prefix, so "Run" would match a clip named "RunFast". The first match in the
    /// controller's clip list wins, and a result of 0 means no match (or a zero-length clip).
    /// </summary>
    public float GetAnimTimeByClipName(string clipName, int layer = 0)
    {
        AnimationClip[] clips = Animator.runtimeAnimatorController.animationClips;
        float duration = 0f;

        foreach (AnimationClip clip in clips)
        {
            if (clip.name.StartsWith(clipName))
            {
                duration = clip.length;
                break;
            }
        }

        if (duration == 0f)
        {
            Debug.LogWarning($"Cannot find animation clip: {clipName}", this);
        }

        return duration;
    }

    public float GetNormalizedTime()
    {
        return Animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
    }

    public void Play(string aniName, float normalizedTime = 0f, int layer = 0)
    {
        m_IsFinished = false;
        Animator.enabled = true;
        m_Playing = true;
        Animator.Play(aniName, layer, normalizedTime);
    }

    public void ResetAnima()
    {
        Animator.Update(0);
    }

    public void SetSpeed(float speed)
    {
        Animator.speed = speed;
    }

    /// <summary>
    /// stop
    /// </summary>
    public void Stop()
    {
        m_IsFinished = true;
        Animator.enabled = false;
        m_Playing = false;
    }

    private void LateUpdate()
    {
        // Normalized time passes 1 on looping states too, so a looping state fires once after its
        // first loop. After that, m_IsFinished keeps it quiet until the next Play.
        if (m_IsFinished || GetNormalizedTime() < 1)
            return;

        m_IsFinished = true;
        m_Playing = false;
        
        onFinished?.Invoke(this);

    }

    #endregion
    public void OnAnimEvent(int id)
    {
        OnAnimEventCallBack?.Invoke(id);
    }

    public void AnimatorReset()
    {
        // Rewinds the clip playing on layer 0 to its first frame and evaluates it once, leaving
        // the Animator disabled. Nothing happens when no clip is playing.
        Animator.enabled = false;
        var name = GetPlayingName();
        if (name == null)
            return;
        Animator.Play(name, 0, 0);
        Animator.Update(0);
    }
}
}

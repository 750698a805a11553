/*
 * Sits on a camera and tracks its target texture. It releases the previously tracked texture when
 * a different one is reported, and releases the current one on destroy or quit. Call OnRTChange
 * after assigning a new targetTexture; OnEnable does this automatically.
 */
using System;
using UnityEngine;

namespace UniFramework.Utils
{
public class RenderTextureReleaser : MonoBehaviour
{
    private Camera m_Camera;

    public RenderTexture renderTexture;

    private void Awake()
    {
        m_Camera = this.GetComponent<Camera>();
    }

    private void OnEnable()
    {
        OnRTChange();
    }

    public void OnRTChange()
    {
        if (m_Camera != null && m_Camera.targetTexture)
        {
            this.Refresh(m_Camera.targetTexture);
        }
    }

    public void Refresh(RenderTexture rt)
    {
        if (rt == renderTexture)
        {
            return;
        }

        // Passing null releases the tracked texture and leaves nothing tracked.
        this.DoRelease();
        if (rt == null)
            return;

        this.renderTexture = rt;
    }

    void OnDestroy()
    {
        this.DoRelease(true);
    }

    private void OnApplicationQuit()
    {
        this.DoRelease(true);
    }

    /// <summary>
    /// Forced release first unassigns the camera's target; exceptions are logged so teardown
    /// carries on.
    /// </summary>
    public void DoRelease(bool force = false)
    {
        try
        {
            if (force && this.m_Camera != null)
            {
                m_Camera.targetTexture = null;
            }

            if (this.renderTexture != null)
            {
                this.renderTexture.Release();
                this.renderTexture = null;
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
        }
    }
}
}

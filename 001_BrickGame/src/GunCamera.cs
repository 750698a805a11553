/*
 * Turns the Camera on this object into a render-to-texture camera driven by Cinemachine. Awake
 * caches the Camera, and Init, which must come after Awake, ensures a CinemachineBrain and then
 * creates and assigns the output RenderTexture.
 */
using Cinemachine;

using UnityEngine;


public class GunCamera : MonoBehaviour
{
    private Camera _cam;
    private CinemachineBrain m_cinemachineBrain;
    void Awake()
    {
        _cam = GetComponent<Camera>();
        if (_cam == null)
        {
            Debug.LogError("Camera component is missing on " + gameObject.name);
        }
    }

    public RenderTexture Init( int targetTextureWidth, int targetTextureHeight)
    {
        if (_cam == null)
        {
            Debug.LogError("Camera is not initialized.");
            return null;
        }
        // The brain is added before the size check, so it stays even when Init then returns null.
        m_cinemachineBrain = GetComponent<CinemachineBrain>();
        if (m_cinemachineBrain == null)
        {
            m_cinemachineBrain = _cam.gameObject.AddComponent<CinemachineBrain>();
        }
        if (targetTextureWidth <= 0 || targetTextureHeight <= 0)
        {
            Debug.LogError("Map dimensions or target texture dimensions must be positive.");
            return null;
        }
        Debug.Log(m_cinemachineBrain);
    
        _cam.clearFlags = CameraClearFlags.Skybox;
        // For Init(512, 256) the camera renders into a 512x256 texture with a 24-bit depth buffer.
        RenderTexture renderTexture = new RenderTexture(targetTextureWidth, targetTextureHeight, 24);
        _cam.targetTexture = renderTexture;
        return renderTexture;
    }
}

/*
 * Editor-runnable helper that photographs configured objects one at a time. The ScreenShot
 * coroutine hides everything, then for each entry shows its camera, object and light, waits a
 * frame, renders that camera into a texture and saves it as a PNG. At the end it reactivates all
 * objects. A shared gun light follows whichever light transform is active, both in Update and when
 * SetLight switches it.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;

using UnityEngine;

/// <summary>
/// A helper class for taking screenshots of models and weapons
/// <para> 2023年11月1日 11:44:30</para>
/// </summary>
[ExecuteInEditMode]
public class ScreenShotUtil : MonoBehaviour
{
    [SerializeField] string _pathToFolder;
    [SerializeField] Transform _gunRoot;
    [SerializeField] Light _gunLight;
    [SerializeField] Transform _mainLightTransform;
    [SerializeField] ScreenShotRes _res;
    [SerializeField] ScreenShotObj[] _screenShotObjs;

    Transform _activeLight;

    void Start()
    {
        _activeLight = _mainLightTransform;
    }

    void Update()
    {
        // Runs every frame, also in edit mode, keeping the gun light on the active light's pose.
        _gunLight.transform.position = _activeLight.position;
        _gunLight.transform.rotation = _activeLight.rotation;
    }

    [ContextMenu("ScreenShot")]
    public void StartScreenShot()
    {
        StartCoroutine(ScreenShot());
    }

    /// <summary>
    /// -- Toggle all objects need to be screenshotted
    /// </summary>
    public void ToggleAllObjs(bool active)
    {
        SetRecursiveActive(_gunRoot.gameObject, active);
        foreach (var item in _screenShotObjs)
        {
            item.cam.gameObject.SetActive(active);
            if (item.lightPos != null)
            {
                item.lightPos.gameObject.SetActive(active);
            }
        }
    }

    IEnumerator ScreenShot()
    {
        ToggleAllObjs(false);
        foreach (var item in _screenShotObjs)
        {
            ShowObj(item);
            yield return null;
            // With _pathToFolder "Shots" and an entry named "Rifle", the file is Shots/Rifle.png
            // under the Assets folder; that folder must already exist, since WriteAllBytes does
            // not create it.
            TakeScreenShot(item.cam, $"{Application.dataPath}/{_pathToFolder}/{item.name}.png");
            yield return null;
            ToggleAllObjs(false);
        }
        // Restoring also turns on every entry's camera and light marker, not only the gun
        // hierarchy.
        ToggleAllObjs(true);
    }

    void CheckParentActive(GameObject obj)
    {
        Transform curTransform = obj.transform;
        // Activates each ancestor up to _gunRoot so that no inactive parent hides the object;
        // walking past the scene root without meeting _gunRoot throws.
        while (curTransform != _gunRoot)
        {
            curTransform.gameObject.SetActive(true);
            curTransform = curTransform.parent;
            if (curTransform == null)
            {
                throw new System.Exception("Please assign the gunroot object");
            }
        }
        _gunRoot.gameObject.SetActive(true);
    }

    public void ShowObj(ScreenShotObj item)
    {
        Debug.Log(item.name);
        item.cam.gameObject.SetActive(true);
        // The parents go active first, then the object's whole subtree.
        CheckParentActive(item.obj);
        SetRecursiveActive(item.obj, true);
        SetLight(item.lightPos);
    }

    void SetRecursiveActive(GameObject obj, bool active)
    {
        obj.SetActive(active);
        foreach (Transform item in obj.transform)
        {
            SetRecursiveActive(item.gameObject, active);
        }
    }

    private void SetLight(Transform lightTransform)
    {
        // A missing light marker falls back to the main light.
        if (lightTransform == null)
        {
            _mainLightTransform.gameObject.SetActive(true);
            _gunLight.transform.position = _mainLightTransform.position;
            _gunLight.transform.rotation = _mainLightTransform.rotation;
            _activeLight = _mainLightTransform;
            return;
        }
        lightTransform.gameObject.SetActive(true);
        _gunLight.transform.position = lightTransform.position;
        _gunLight.transform.rotation = lightTransform.rotation;
        _activeLight = lightTransform;
    }

    private void TakeScreenShot(Camera cam, string fullPath)
    {
        // 创建一个 RenderTexture 对象  
        RenderTexture rt = new RenderTexture(_res.width, _res.height, 24);  // 24为深度值，通常设置为24或更高
        cam.targetTexture = rt;  // 设置相机的目标纹理  

        // 创建一个新的 Texture2D 对象  
        Texture2D screenShot = new Texture2D(_res.width, _res.height, TextureFormat.RGBA32, false);

        // 渲染相机画面到 RenderTexture  
        cam.Render();

        // 读取像素到 Texture2D  
        RenderTexture.active = rt;
        // ReadPixels copies from RenderTexture.active, which is why rt is made active just before;
        // Apply uploads the copied pixels.
        screenShot.ReadPixels(new Rect(0, 0, _res.width, _res.height), 0, 0);
        screenShot.Apply();

        // 清除 RenderTexture 的目标并释放资源  
        cam.targetTexture = null;
        RenderTexture.active = null;

        if (Application.isEditor)
        {
            // Destroy is not allowed outside play mode, so the editor path uses DestroyImmediate.
            Object.DestroyImmediate(rt);//Destroy RenderTexture
        }
        else
        {
            Destroy(rt);
        }

        // 将 Texture2D 转换为 PNG 格式并保存到本地  
        byte[] bytes = screenShot.EncodeToPNG();
        File.WriteAllBytes(fullPath, bytes);
    }
}

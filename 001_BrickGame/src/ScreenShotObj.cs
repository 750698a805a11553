/*
 * Inspector-serializable records: a named camera, object and light transform for a capture, and a
 * capture width and height.
 */
using System;
using UnityEngine;

[Serializable]
public struct ScreenShotObj
{
    public string name;
    public Camera cam;
    public GameObject obj;
    public Transform lightPos;
}

[Serializable]
public struct ScreenShotRes
{
    public int width;
    public int height;
}

// Stand-in for the global `Outline` scene component (the QuickOutline-style mesh outline asset), written from the project's callers.
using UnityEngine;

/// <summary>Draws an outline around the object's renderers while enabled; the project only switches it on and off.</summary>
public class Outline : MonoBehaviour
{
}

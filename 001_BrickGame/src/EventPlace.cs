using UnityEngine;
using Cinemachine;

/// <summary>
/// Has no fields or methods, so an instance carries no state.
/// </summary>
public class EventPlace
{

}

/*
 * Empty component that GameObjectUtil adds to a GameObject to host coroutines.
 */
using UnityEngine;

namespace UniFramework.Utils
{
    public class GameCoroutineAgent : MonoBehaviour
    {
    }
}

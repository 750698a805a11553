/*
 * Handle for a named coroutine and the MonoBehaviour that runs it.
 */
using UnityEngine;

namespace UniFramework.Utils
{
    public class GameCoroutine
    {
        public string Name;
        
        public Coroutine Coroutine;
        
        public MonoBehaviour BindBehaviour;
    }
}

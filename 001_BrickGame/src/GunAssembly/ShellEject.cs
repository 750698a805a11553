/*
 * Spawns a small physics cube at a configured spawn point whenever Eject is called, giving a
 * short-lived ejected shell.
 */
using UnityEngine;
using Random = UnityEngine.Random;

namespace GunAssembly
{
    public class ShellEject : MonoBehaviour
    {
        [SerializeField] private Transform _shellSpawn;

        public void Eject()
        {
            Debug.Log("Triggered");
            
            var currentShell = GameObject.CreatePrimitive(PrimitiveType.Cube);
            var rb = currentShell.AddComponent<Rigidbody>();
            currentShell.transform.position = _shellSpawn.position;
            currentShell.transform.localScale = Vector3.one * 0.01f;
            // Fixed world-space launch of 5 up and 1 along z, after which gravity pulls the cube
            // down.
            rb.linearVelocity = new Vector3(0f,5f,1f);
            // Each shell is destroyed two seconds after it is ejected.
            Destroy(currentShell, 2f);
        }
    }
}

/*
 * An empty MonoBehaviour in a file that imports the map, battle and gun namespaces.
 */
using UnityEngine.UI;
using DORMETRO.MapMaker;
using UniFramework;
using BrickGame.Battle;
using GunAssembly;

namespace BrickGame.Gun {
    public class TestReference : UnityEngine.MonoBehaviour
    {
    }
}

/*
 * Asset holding a list of gun prefabs, each entry pairing a name string with a prefab.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "GunPrefabList", menuName = "Weapon/GunPrefabList", order = 0)]
public class GunPrefabListSO : ScriptableObject
{
    public List<GunPrefabList> PrefabLists = new List<GunPrefabList>();
}

[System.Serializable]
public class GunPrefabList
{
    public string name;
    public GameObject prefab;
}

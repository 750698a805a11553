/*
 * IJsonConvert over Unity's JsonUtility, which handles only serializable fields and needs a JSON
 * object at the top level.
 */
using UnityEngine;

namespace UniFramework.Utils
{
    public class UnityJsonUtil : IJsonConvert
    {
        public static readonly UnityJsonUtil s_Instance = new UnityJsonUtil();
        
        private UnityJsonUtil()
        {
        }
        public T ToObject<T>(string content)
        {
            return JsonUtility.FromJson<T>(content);
        }

        public string ToString<T>(T t)
        {
            return JsonUtility.ToJson(t);
        }
    }
}

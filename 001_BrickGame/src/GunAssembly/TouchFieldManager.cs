/*
 * Keeps a string-keyed registry of TouchField instances behind a first-wins singleton. A later
 * manager destroys its whole GameObject in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GunAssembly
{
    public class TouchFieldManager : MonoBehaviour
    {
        private static TouchFieldManager _instance;

        public static TouchFieldManager Instance => _instance;

        private Dictionary<string, TouchField> _touchFields = new();

        private void Awake()
        {
            if (_instance == null)
            {
                _instance = this;
            }
            else
            {
                Destroy(gameObject);
            }
        }

        public TouchField Get(string key)
        {
            // The second test uses Unity's null check, so a registered field that has since been
            // destroyed is logged and returned as null.
            if (!_touchFields.ContainsKey(key) || !_touchFields[key])
            {
                Debug.LogError("Touchfield key not found");
                return null;
            }

            return _touchFields[key];
        }

        public void Register(string key, TouchField field)
        {
            // Dictionary.Add throws on a duplicate key. UnRegister with an absent key does
            // nothing.
            _touchFields.Add(key, field);
        }

        public void UnRegister(string key)
        {
            _touchFields.Remove(key);
        }
    }
}

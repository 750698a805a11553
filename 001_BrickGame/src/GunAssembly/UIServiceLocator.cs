/*
 * A lazily created registry that maps a trigger type and a string key to one IUITrigger. Lookups
 * go by the type argument T, so a trigger added as UIClickWorld is found only through
 * GetTrigger<UIClickWorld>.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GunAssembly
{
    public class UIServiceLocator
    {
        private static UIServiceLocator _instance;

        public static UIServiceLocator Instance
        {
            get { return _instance ??= new UIServiceLocator(); }
        }

        private Dictionary<Type, Dictionary<string, IUITrigger>> _uiTriggers =
            new Dictionary<Type, Dictionary<string, IUITrigger>>();

        public void AddTrigger<T>(T uiTrigger, string key) where T : IUITrigger
        {
            if (!_uiTriggers.ContainsKey(typeof(T)))
            {
                _uiTriggers.Add(typeof(T), new Dictionary<string, IUITrigger>());
            }

            // The first registration wins; a duplicate key leaves the existing trigger in place.
            if (_uiTriggers[typeof(T)].ContainsKey(key))
            {
                Debug.LogWarning("Duplicate Key added to UI Service");
                return;
            }

            _uiTriggers[typeof(T)].Add(key, uiTrigger);
        }

        public void RemoveTrigger<T>(string key) where T : IUITrigger
        {
            // Expects AddTrigger<T> to have run for this T, or indexing the outer dictionary
            // throws KeyNotFoundException. A missing key is ignored.
            _uiTriggers[typeof(T)].Remove(key);
        }

        public T GetTrigger<T>(string key) where T : IUITrigger
        {
            if (!_uiTriggers.ContainsKey(typeof(T)) || !_uiTriggers[typeof(T)].ContainsKey(key))
            {
                // A missing type or key gives default(T), which is null for class types.
                return default(T);
            }

            return (T)_uiTriggers[typeof(T)][key];
        }
    }
}

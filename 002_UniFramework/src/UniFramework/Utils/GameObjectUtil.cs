/*
 * Static helpers for coroutines, per-frame listeners and GameObject hierarchy setup. Unbound
 * coroutine calls and all listener calls are forwarded to the IUpdateDriver module. Named
 * coroutines instead run on a chosen MonoBehaviour, either passed in or a GameCoroutineAgent found
 * or added on a GameObject. They come back as a GameCoroutine handle, which StopCoroutine uses to
 * stop them on that same behaviour. The extension methods parent, create or instantiate children
 * with reset local transforms and the parent's layer, and turn an object so its up axis faces a
 * point in the XY plane.
 */
using System;
using System.Collections;

using UnityEngine;

namespace UniFramework.Utils
{
    public static class GameObjectUtil
    {
        /// <summary>
        /// Not cached: every use calls ModuleSystem.GetModule, so the driver module must be
        /// registered before any helper that touches it runs.
        /// </summary>
        private static Update.IUpdateDriver _updateDriver
        {
            get => ModuleSystem.GetModule<Update.IUpdateDriver>();
        }
        
        
        /// <summary>
        /// 开启一个新协程
        /// </summary>
        /// <param name="routine"></param>
        /// <returns></returns>
        public static Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
                return null;
            return _updateDriver.StartCoroutine(routine);
        }

        /// <summary>
        /// 开始一个新协程
        /// </summary>
        /// <param name="name"></param>
        /// <param name="routine"></param>
        /// <param name="bindBehaviour">绑定协程的脚本，对象销毁的时候会同步销毁该协程</param>
        /// <returns></returns>
        public static GameCoroutine StartCoroutine(string name, IEnumerator routine, MonoBehaviour bindBehaviour)
        {
            // Binding works because Unity ends a behaviour's coroutines when its GameObject is
            // destroyed or deactivated; a null or destroyed behaviour yields no handle.
            if (bindBehaviour == null)
                return null;
            return StartCoroutine(bindBehaviour, name, routine);
        }

        /// <summary>
        /// 开始一个新协程
        /// </summary>
        /// <param name="name"></param>
        /// <param name="routine"></param>
        /// <param name="bindGo">绑定协程的对象，对象销毁的时候会同步销毁该协程</param>
        /// <returns></returns>
        public static GameCoroutine StartCoroutine(string name, IEnumerator routine, GameObject bindGo)
        {
            if (bindGo == null)
                return null;
            // All coroutines bound to one GameObject run on the same agent component, since
            // GetDefaultBehaviour reuses an existing one.
            MonoBehaviour behaviour = GetDefaultBehaviour(bindGo);
            return StartCoroutine(behaviour, name, routine);
        }

        private static GameCoroutine StartCoroutine(MonoBehaviour behaviour, string name, IEnumerator routine)
        {
            // Unity runs the routine up to its first yield inside this call, before the handle is
            // built.
            Coroutine cr = behaviour.StartCoroutine(routine);
            return new GameCoroutine()
            {
                Coroutine = cr,
                Name = name,
                BindBehaviour = behaviour
            };
        }

        /// <summary>
        /// Returns the object's GameCoroutineAgent, adding one only when none is attached, so
        /// repeated calls do not pile up components.
        /// </summary>
        private static GameCoroutineAgent GetDefaultBehaviour(GameObject bindGameObject)
        {
            if (bindGameObject == null)
                return null;
            if (bindGameObject.TryGetComponent<GameCoroutineAgent>(out var com))
            {
                return com;
            }

            return bindGameObject.AddComponent<GameCoroutineAgent>();
        }


        /// <summary>
        /// 终止协程
        /// </summary>
        /// <param name="methodName">开启协程的方法名字</param>
        public static void StopCoroutine(string methodName)
        {
            if (string.IsNullOrEmpty(methodName))
                return;
            _updateDriver.StopCoroutine(methodName);
        }

        /// <summary>
        /// 终止协程
        /// </summary>
        /// <param name="coroutine">协程</param>
        public static void StopCoroutine(GameCoroutine coroutine)
        {
            // The fields are cleared after stopping, so a second call on the same handle returns
            // here; if the bound behaviour is already destroyed, Unity's null check skips
            // StopCoroutine and only the fields are reset.
            if (coroutine.Coroutine == null)
                return;
            MonoBehaviour behaviour = coroutine.BindBehaviour;
            if (behaviour != null)
                behaviour.StopCoroutine(coroutine.Coroutine);
            coroutine.Coroutine = null;
            coroutine.BindBehaviour = null;
        }

        /// <summary>
        /// 终止协程
        /// </summary>
        /// <param name="routine"></param>
        public static void StopCoroutine(IEnumerator routine)
        {
            if (routine == null)
                return;
            _updateDriver.StopCoroutine(routine);
        }

        /// <summary>
        /// 终止协程
        /// </summary>
        /// <param name="routine"></param>
        public static void StopCoroutine(Coroutine routine)
        {
            if (routine == null)
                return;
            _updateDriver.StopCoroutine(routine);
        }

        public static void StopAllCoroutines()
        {
            _updateDriver.StopAllCoroutines();
        }

        /// <summary>
        /// Each Add and Remove listener method forwards to the matching driver method; what the
        /// float argument carries is decided by the driver.
        /// </summary>
        public static void AddUpdateListener(Action<float> fun)
        {
            _updateDriver.AddUpdateListener(fun);
        }

        public static void AddFixedUpdateListener(Action<float> fun)
        {
            _updateDriver.AddFixedUpdateListener(fun);
        }

        public static void AddLateUpdateListener(Action<float> fun)
        {
            _updateDriver.AddLateUpdateListener(fun);

        }

        public static void RemoveUpdateListener(Action<float> fun)
        {
            _updateDriver.RemoveUpdateListener(fun);
        }

        public static void RemoveFixedUpdateListener(Action<float> fun)
        {
            _updateDriver.RemoveFixedUpdateListener(fun);
        }

        public static void RemoveLateUpdateListener(Action<float> fun)
        {
            _updateDriver.RemoveLateUpdateListener(fun);
        }

        /// <summary>
        /// 设置父对象
        /// </summary>
        /// <param name="gameObject"></param>
        /// <param name="parent"></param>
        public static void SetParent(this GameObject gameObject, GameObject parent)
        {
            // Unity's bool test treats destroyed objects as null. With worldPositionStays false,
            // the local position, rotation and scale are kept, so the object moves in world space.
            // A missing or destroyed parent moves it to the scene root, and a missing gameObject
            // does nothing.
            if (gameObject && parent)
                gameObject.transform.SetParent(parent.transform, false);
            else if (gameObject && parent == null)
                gameObject.transform.SetParent(null, false);
        }

        /// <summary>
        /// 添加子对象
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="isUI"></param>
        /// <returns></returns>
        public static GameObject AddChild(this GameObject parent, bool isUI = true)
        {
            // Created at the scene root with the default name; adding RectTransform replaces the
            // plain Transform so UI layout can drive it.
            var go = new GameObject();

            if (isUI)
            {
                go.AddComponent<RectTransform>();
            }

            // After parenting, local position, rotation and scale are reset, so the child sits at
            // the parent's origin whatever its world transform. The layer is copied so camera and
            // physics masks treat it like the parent.
            go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
            go.layer = parent.gameObject.layer;

            return go;
        }

        /// <summary>
        /// 添加子对象
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="prefab"></param>
        /// <param name="isUI"></param>
        /// <returns></returns>
        public static GameObject AddChild(this GameObject parent, GameObject prefab, bool isUI = true)
        {
            var go = UnityEngine.Object.Instantiate(prefab);
            // Without a parent the clone is returned at the root with the prefab's own transform
            // and layer.
            if (go != null && parent != null)
            {
                // A RectTransform is added only when missing, since a UI prefab already carries
                // one.
                if (isUI && go.GetComponent<RectTransform>() == null)
                {
                    go.AddComponent<RectTransform>();
                }

                Transform transform = go.transform;
                transform.SetParent(parent.transform, false);
                transform.localPosition = Vector3.zero;
                transform.localRotation = Quaternion.identity;
                transform.localScale = Vector3.one;
                go.layer = parent.layer;
            }

            return go;
        }

        public static void LookAt(this GameObject gameObject, Vector3 position)
        {
            if (gameObject == null)
            {
                return;
            }

            // Only x and y of the offset are used, so the object turns about z as in 2D. At
            // (0,0,0) with target (1,1,5), up becomes (1,1,0), which is 45 degrees from +y toward
            // +x.
            var targetPosition = position - gameObject.transform.position;
            gameObject.transform.up = new Vector3(targetPosition.x, targetPosition.y, 0);
        }
    }
}

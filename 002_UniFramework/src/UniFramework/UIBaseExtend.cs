/*
 * Extension methods on UIBase that find a descendant Transform by a slash-separated path through
 * Transform.Find, and can also fetch a component of type T from it. The search starts at the UI's
 * rectTransform, or at a Transform the caller passes. Each public overload forwards to one of two
 * private helpers.
 */
using UnityEngine;

namespace UniFramework
{
    public static class UIBaseExtend
    {
        public static Transform FindChild(this UIBase uiBase, string path)
        {
            return FindChildImp(uiBase.rectTransform, path);
        }

        public static Transform FindChild(this UIBase uiBase, Transform trans, string path)
        {
            // The uiBase argument is not used here; the search starts at trans.
            return FindChildImp(trans, path);
        }

        public static T FindChildComponent<T>(this UIBase uiBase, string path) where T : Component
        {
            return FindChildComponentImp<T>(uiBase.rectTransform, path);
        }

        public static T FindChildComponent<T>(this UIBase uiBase, Transform trans, string path) where T : Component
        {
            return FindChildComponentImp<T>(trans, path);
        }

        static Transform FindChildImp(Transform transform, string path)
        {
            Transform target = transform.Find(path);

            if (target != null)
                return target;

            return null;
        }

        static T FindChildComponentImp<T>(Transform transform, string path) where T : Component
        {
            Transform target = transform.Find(path);

            // Gives null when the path matches nothing, so callers get null both for a missing
            // node and for a missing component.
            if (target != null)
                return target.gameObject.GetComponent<T>();

            return null;
        }
    }
}

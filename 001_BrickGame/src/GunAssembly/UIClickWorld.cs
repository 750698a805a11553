/*
 * Turns short presses on a UI game view into world raycasts. On enable it registers itself with
 * UIServiceLocator under key. A pointer up within _pressDeltaTime of pointer down is a click: its
 * position is mapped through _gameView into main-camera viewport space and cast as a ray.
 * ObjClicked then runs once for every collider hit.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UniFramework;
using UniFramework.Utils;

namespace GunAssembly
{
    public class UIClickWorld : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IUITrigger
    {
        [SerializeField] private string key;

        [SerializeField] private RectTransform _gameView;
        [SerializeField] private float _pressDeltaTime = 0.2f;
        public Action<GameObject> ObjClicked;

        private Camera _cam;

        private float _startPressTime;

        void Awake()
        {
            // The main camera is cached once here.
            _cam = Camera.main;
        }


        private void OnEnable()
        {
            // A second trigger with the same key is rejected with a warning; only the registered
            // one removes the key when disabled.
            UIServiceLocator.Instance.AddTrigger(this, key);
        }

        private void OnDisable()
        {
            if (UIServiceLocator.Instance.GetTrigger<UIClickWorld>(key) == this)
                UIServiceLocator.Instance.RemoveTrigger<UIClickWorld>(key);
        }

        private void OnClick(PointerEventData eventData)
        {
            RectTransformUtility.ScreenPointToLocalPointInRectangle(_gameView, eventData.position,
                SingleInstance<UIModule>.Instance.UICamera, out var localPlayerClick);
            // Uses the same rect-to-viewport mapping as TouchField: the centre of a rect with a
            // centred pivot gives (0.5, 0.5).
            var viewportX = localPlayerClick.x / _gameView.rect.size.x + 0.5f;
            var viewportY = localPlayerClick.y / _gameView.rect.size.y + 0.5f;


            var ray = _cam.ViewportPointToRay(new Vector3(viewportX, viewportY));

            // Only colliders within 10 units count. RaycastAll returns hits in no set order, and
            // every hit is reported, not just the nearest.
            var hits = Physics.RaycastAll(ray, 10);
            foreach (var hit in hits)
            {
                ObjClicked?.Invoke(hit.collider.gameObject);
            }
        }

        public void AddListener(Func<GameObject, bool> pred, Action<GameObject> callback)
        {
        }


        public void OnPointerDown(PointerEventData eventData)
        {
            _startPressTime = Time.time;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (Time.time - _startPressTime <= _pressDeltaTime)
            {
                OnClick(eventData);
            }
        }
    }
}

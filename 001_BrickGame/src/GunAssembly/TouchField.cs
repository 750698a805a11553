/*
 * Turns pointer drags and short taps on a UI rect into TouchData events. Begin, drag and end fill
 * one shared TouchData and raise OnTouchStart, OnTouchMove and OnTouchEnd, while Update raises
 * OnTouching every frame during a drag. After release, a DOTween tween eases the last drag delta
 * to zero and raises OnTouchMove at each step as inertia, then zeroes Position and Delta. A
 * pointer up within _pressDeltaTime of pointer down, with no drag in between, raises OnTouch.
 * Every event passes the same TouchData instance, so listeners that keep it will see later
 * changes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UniFramework;
using UniFramework.Utils;

namespace GunAssembly
{
    public class TouchField : MonoBehaviour,
        IPointerDownHandler,
        IPointerUpHandler,
        IBeginDragHandler,
        IDragHandler,
        IEndDragHandler
    {
        [SerializeField] private string _key;

        [SerializeField] private RectTransform _gameView;

        /// <summary>
        /// Seconds the release inertia takes to ease the delta to zero.
        /// </summary>
        [SerializeField] private float _smoothTime = 0.5F;
        /// <summary>
        /// The longest press, in seconds, that still counts as a tap.
        /// </summary>
        [SerializeField] private float _pressDeltaTime = 0.2f;

        public readonly UnityEvent<TouchData> OnTouchStart = new();
        public readonly UnityEvent<TouchData> OnTouchMove = new();
        public readonly UnityEvent<TouchData> OnTouchEnd = new();
        public readonly UnityEvent<TouchData> OnTouch = new();

        public readonly UnityEvent<TouchData> OnTouching = new();


        private TouchData _touchData = new TouchData();

        private float _startPressTime;

        private DG.Tweening.Tweener _tweener;

        public bool IsDragging { get; private set; } = false;

        /// <summary>
        /// Uses the same conversion as GetTouchData but does not write into the shared data.
        /// </summary>
        public Vector2 NormalizedPosition
        {
            get
            {
                RectTransformUtility.ScreenPointToLocalPointInRectangle(_gameView, this._touchData.Position,
                    SingleInstance<UIModule>.Instance.UICamera, out var localPlayerClick);
                var viewportX = localPlayerClick.x / _gameView.rect.size.x + 0.5f;
                var viewportY = localPlayerClick.y / _gameView.rect.size.y + 0.5f;

                return (Vector2)Camera.main.ViewportToScreenPoint(new Vector3(viewportX, viewportY));
            }
        }


        private void Awake()
        {
            // Replaces any serialized _gameView with this object's own RectTransform.
            _gameView = GetComponent<RectTransform>();
        }

        private void Update()
        {
            if (IsDragging)
            {
                OnTouching?.Invoke(GetTouchData());
            }
        }

        private void OnDestroy()
        {
            _tweener?.Kill();
        }

        public void OnDrag(PointerEventData eventData)
        {
            _touchData.Position = eventData.position;

            DoDrag(eventData.delta);

            OnTouchMove?.Invoke(GetTouchData());
        }

        void DoDrag(Vector3 delta)
        {
            _touchData.Delta = delta;
        }

        /// <summary>
        /// Local point divided by rect size, plus 0.5, gives 0..1 when the pivot is centred. A
        /// point at the rect centre gives (0.5, 0.5), which Camera.main turns into the centre pixel
        /// of the screen. NormalizedPosition therefore holds main-camera screen pixels.
        /// </summary>
        TouchData GetTouchData()
        {
            RectTransformUtility.ScreenPointToLocalPointInRectangle(_gameView, _touchData.Position,
                SingleInstance<UIModule>.Instance.UICamera, out var localPlayerClick);
            var viewportX = localPlayerClick.x / _gameView.rect.size.x + 0.5f;
            var viewportY = localPlayerClick.y / _gameView.rect.size.y + 0.5f;
            _touchData.Viewport = new Vector2(viewportX, viewportY);

            _touchData.NormalizedPosition =
                (Vector2)Camera.main.ViewportToScreenPoint(new Vector3(viewportX, viewportY));

            return _touchData;
        }

        void DoEndSmoothing(Vector3 delta)
        {
            DoDrag(delta);
            OnTouchMove?.Invoke(GetTouchData());
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            // OutCubic puts most of the slowdown early. The tween is kept so that a new drag or
            // OnDestroy can kill it.
            _tweener = DOVirtual.Vector3(eventData.delta, Vector3.zero, _smoothTime, DoEndSmoothing)
                .SetEase(Ease.OutCubic)
                .OnComplete(() =>
                {
                    _touchData.Position = Vector2.zero;
                    _touchData.Delta = Vector2.zero;
                });
            // OnTouchEnd fires at once, before any inertia step.
            this.OnTouchEnd?.Invoke(GetTouchData());

            IsDragging = false;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            // Stops leftover inertia so it cannot overwrite the new drag's delta.
            if (_tweener != null)
            {
                _tweener.Kill();
                _tweener = null;
            }

            _touchData.StartPos = eventData.position;
            _touchData.Position = eventData.position;
            // A press that turns into a drag is no tap.
            _startPressTime = float.NegativeInfinity;
            DoDrag(eventData.delta);
            this.OnTouchStart?.Invoke(GetTouchData());

            IsDragging = true;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            _startPressTime = Time.time;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // A drag sets the start time to negative infinity, so the difference is infinite and
            // never passes as a tap.
            if (Time.time - _startPressTime > _pressDeltaTime)
            {
                return;
            }

            _touchData.Position = eventData.position;


            this.OnTouch?.Invoke(GetTouchData());
        }
    }
}

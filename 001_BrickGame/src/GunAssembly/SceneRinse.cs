/*
 * Drives the rinse bowl through event channels, which are subscribed in OnEnable and removed in
 * OnDisable. Through them it moves parts into and out of the bowl with a random splash sound,
 * toggles the bowl outline and plays the win effect. The water transition switches to the rinse
 * camera and tweens every queued part to a random spot inside the move area. It then blends the
 * water colours while fading in the dissolve sound, raises the completion channel and returns to
 * the initial camera. Part moves are delegated to the SceneStateController on the same object.
 */
using System.Collections.Generic;
using Cinemachine;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace GunAssembly {

 [RequireComponent(typeof(AudioSource))]
 public class SceneRinse : MonoBehaviour
 {
  enum BowlStatus { IN, OUT }

  /// <summary>
  /// These cameras are public so that SceneRinseController can read initCam when the scene is
  /// entered.
  /// </summary>
  [SerializeField] public CinemachineVirtualCameraBase initCam, rinseCam;
  [SerializeField] Transform _waterBowl;
  [SerializeField] Renderer _waterRend;
  [SerializeField] Color _dirtyWaterColor;
  [SerializeField] Color _dirtyWaterFoamColor;
  [SerializeField] float _dirtyBlendTime;
  [SerializeField] float _randomPositionTime;
  [SerializeField] ParticleSystem _shitFX;
  [SerializeField] Outline _bowlOutline;
  [SerializeField] PartRinseQueueEventChannelSO _waterTransitionSO;
  [SerializeField] VoidDataEventChannelSO _waterTransitionCompleteSO, _movePartFromBowl;
  [SerializeField] WeaponPartPickupEventChannelSO _movePartSO, _moveComplete;
  [SerializeField] VoidDataEventChannelSO _partCompleted;
  [SerializeField] BoolDataEventChannelSO _toggleBowlOutline;
  [SerializeField] Transform _partPos;
  [SerializeField] float _partAnimTime;
  [SerializeField] Transform _moveArea;
  [SerializeField] GameObjectDataEventChannelSO _animObj, _animObjComplete;
  [SerializeField] VoidDataEventChannelSO _cancelAnim;
  [SerializeField] TransformDataEventChannelSO _changeLightFocus;
  [SerializeField] ParticleSystem _winFX;
  [SerializeField] AudioClip[] _waterPartInSFX, _waterPartOutSFX;
  [SerializeField] AudioClip _dissolveSFX;
  [SerializeField] AudioSource _dissolveSource, _partSource;
  SceneStateController _controller;

  void Awake()
  {
   // Awake runs before OnEnable, so _controller is already set when OnEnable subscribes
   // _controller.CancelMoveAnim.
   _controller = GetComponent<SceneStateController>();
   _bowlOutline.enabled = false;
  }

  protected void OnEnable()
  {
   _waterTransitionSO.OnEventRaised += StartBlendWater;
   _toggleBowlOutline.OnEventRaised += ToggleOutline;
   _movePartSO.OnEventRaised += HandleMovePickup;
   _animObj.OnEventRaised += MoveToBowl;
   _cancelAnim.OnEventRaised += _controller.CancelMoveAnim;
   _partCompleted.OnEventRaised += PartCompleted;
   _movePartFromBowl.OnEventRaised += MoveFromBowl;
   // The light focus stays on the bowl while this component is enabled, and OnDisable clears it by
   // raising null.
   _changeLightFocus.RaiseEvent(_waterBowl);
  }

  protected void OnDisable()
  {
   _waterTransitionSO.OnEventRaised -= StartBlendWater;
   _toggleBowlOutline.OnEventRaised -= ToggleOutline;
   _movePartSO.OnEventRaised -= HandleMovePickup;
   _animObj.OnEventRaised -= MoveToBowl;
   _cancelAnim.OnEventRaised -= _controller.CancelMoveAnim;
   _partCompleted.OnEventRaised -= PartCompleted;
   _movePartFromBowl.OnEventRaised -= MoveFromBowl;
   _changeLightFocus.RaiseEvent(null);
  }

  void ToggleOutline(bool active) => _bowlOutline.enabled = active;

  void PartCompleted() => _winFX.Play();

  void HandleMovePickup(WeaponPart part, TransformData targetTransform)
  => _controller.MovePart(part, ref targetTransform, _partPos, 0.05f, _partAnimTime, ()
  => _moveComplete.RaiseEvent(part, targetTransform));

  void MoveToBowl(GameObject obj)
  {
   AnimObj(obj);
   PlayRandomClip(BowlStatus.IN);
  }

  void AnimObj(GameObject obj)
  {
   // Any running part move is stopped first so that its coroutine does not keep driving the
   // transform during the jump.
   StopCoroutine(_controller.MoveCoroutine);
   // Making the body kinematic keeps physics from pulling it while the tween moves it.
   obj.GetComponent<Rigidbody>().isKinematic = true;
   var col = obj.GetComponent<Collider>();
   var areaOffsetX = _moveArea.transform.localScale.x / 2 - col.bounds.extents.x;
   var areaOffsetZ = _moveArea.transform.localScale.y / 2 - col.bounds.extents.z;
   var offset = col.bounds.center - obj.transform.position;
   // offset runs from the pivot to the collider's bounds centre, so subtracting it lands the
   // collider centre, not the pivot, on the move area; with the centre 0.2 above the pivot, the
   // pivot lands 0.2 below the area.
   var targetPos = _moveArea.transform.position - offset;
   // The tween is one jump, 0.5 high, over 0.5 s, and _animObjComplete fires only when it
   // finishes.
   obj.transform.DOJump(targetPos, 0.5f, 1, 0.5f)
   .OnComplete(() => _animObjComplete.RaiseEvent(obj));
  }

  async UniTask RandomizePartPos(Queue<PartRinseInfo> parts)
  {
   var seq = DOTween.Sequence();
   foreach (var info in parts)
   {
    info.part.GetComponent<Rigidbody>().isKinematic = true;
    var col = info.part.GetComponent<Collider>();
    var areaOffsetX = _moveArea.transform.localScale.x / 2 - col.bounds.extents.x;
    // The area's local x and y scales serve as its width along world x and z. Half the width minus
    // the collider's half-extent is how far the centre may stray and still stay inside: a scale of
    // 2 and an extent of 0.3 allow ±0.7.
    var areaOffsetZ = _moveArea.transform.localScale.y / 2 - col.bounds.extents.z;
    var offset = col.bounds.center - info.part.transform.position;
    var targetPos = new Vector3(
    Random.Range(_moveArea.transform.position.x - areaOffsetX, _moveArea.transform.position.x + areaOffsetX) - offset.x,
    _moveArea.position.y,
    Random.Range(_moveArea.position.z - areaOffsetZ, _moveArea.position.z + areaOffsetZ) - offset.z);
    // Inserting every move at time 0 runs them in parallel, so the sequence ends when the slowest
    // move ends.
    seq.Insert(0, info.part.transform.DOMove(targetPos, _randomPositionTime));
   }
   await seq.ToUniTask();
   // Physics is switched back on only after all parts have arrived, so no part falls mid-tween.
   foreach (var info in parts)
   {
    info.part.GetComponent<Rigidbody>().isKinematic = false;
   }
  }

  /// <summary>
  /// The steps run in order: scatter the parts, blend the water, then signal completion. The event
  /// raiser does not wait for any of it.
  /// </summary>
  async void StartBlendWater(Queue<PartRinseInfo> parts)
  {
   _controller.cameraSwitcher.RaiseEvent(rinseCam);
   await RandomizePartPos(parts);
   await BlendWater();
   if (_dissolveSource != null)
    AudioUtil.FadeOutAsync(_dissolveSource, 0.5f);
   _waterTransitionCompleteSO.RaiseEvent();
   _controller.cameraSwitcher.RaiseEvent(initCam);
  }

  UniTask BlendWater()
  {
   _shitFX.gameObject.SetActive(true);
   _shitFX.Play();
   // This deep-water tween is not awaited. It has the same duration as the shallow tween that is
   // returned, so awaiting that one covers both.
   _waterRend.material.DOBlendableColor(_dirtyWaterColor, "_DeepWater", _dirtyBlendTime);
   if (_dissolveSource != null)
   {
    _dissolveSource.clip = _dissolveSFX;
    AudioUtil.FadeInAsync(_dissolveSource, 0.7f, 0.2f);
   }
   return _waterRend.material.DOBlendableColor(_dirtyWaterFoamColor, "_ShallowWater", _dirtyBlendTime).ToUniTask();
  }

  AudioClip GetRandomClip(BowlStatus status)
  {
   var clips = status == BowlStatus.IN ? _waterPartInSFX : _waterPartOutSFX;
   // Random.Range with int arguments excludes the upper bound, so any index from 0 to Length-1 can
   // be chosen; an empty array throws IndexOutOfRangeException.
   return clips[Random.Range(0, clips.Length)];
  }

  void PlayRandomClip(BowlStatus status)
  {
   // Setting the clip and calling Play restarts the source, which cuts off any splash that is
   // still playing.
   _partSource.clip = GetRandomClip(status);
   _partSource.Play();
  }

  void MoveFromBowl()
  {
   PlayRandomClip(BowlStatus.OUT);
  }
 }
}

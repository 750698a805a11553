using System.Collections;
using System;
using UnityEngine;

namespace GunAssembly
{
  /// <summary>
  /// Base for scene steps: switches state on the shared channel and moves one part at a time.
  /// </summary>
  public abstract class SceneStateController : MonoBehaviour
  {
    [SerializeField] protected WeaponStateDataEventChannelSO sceneSwitchStateSo;
    [SerializeField] public CameraDataEventChannelSO cameraSwitcher;
    /// <summary>
    /// Held so AnimObj in SceneRinse and CancelMoveAnim can stop the current move.
    /// </summary>
    public IEnumerator MoveCoroutine;
    bool _isMovingPart;

    public abstract IEnumerator EnterSceneState(WeaponSize size);

    public abstract IEnumerator ExitSceneState();

    protected virtual void OnEnable()
    => sceneSwitchStateSo.OnEventRaised += CheckSwitchState;

    protected virtual void OnDisable()
    => sceneSwitchStateSo.OnEventRaised -= CheckSwitchState;

    protected virtual void CheckSwitchState(WeaponState state) => SceneSwitchState(state);

    /// <summary>
    /// Clears the busy flag as well, since a stopped coroutine never runs its completion callback.
    /// </summary>
    public void CancelMoveAnim()
    {
      StopCoroutine(MoveCoroutine);
      _isMovingPart = false;
    }

    /// <summary>
    /// Moves a weapon part to a specified position with a given jump height and duration.
    /// </summary>
    /// <param name="part">The weapon part to be moved.</param>
    /// <param name="targetTransform">The target transform data containing position and rotation.</param>
    /// <param name="movePos">The transform representing the position to move the part to.</param>
    /// <param name="jumpHeight">The height of the jump during the movement.</param>
    /// <param name="duration">The duration of the movement.</param>
    /// <param name="onComplete">An optional action to be invoked when the movement is complete.</param>
    /// <returns>The target position of the part after the movement.</returns>
    public virtual Vector3 MovePart(WeaponPart part, ref TransformData targetTransform, Transform movePos, float jumpHeight, float duration, Action onComplete = null)
    {
      // Only one part moves at a time; a call made while busy returns zero and never invokes
      // onComplete.
      if (_isMovingPart)
      {
        return Vector3.zero;
      }
      var targetPos = targetTransform.pos;
      // A zero rotation means "keep the current rotation", and a zero position means "use
      // movePos"; a real target at the origin or at zero rotation therefore cannot be requested.
      var targetRot = targetTransform.rot == Vector3.zero ? part.transform.eulerAngles : targetTransform.rot;
      if (targetPos == Vector3.zero)
      {
        var newOffset = part.transform.position - part.GetComponent<Collider>().bounds.center;
        // Turns the pivot-to-centre offset into the target rotation so the collider centre, not
        // the pivot, ends on movePos.
        var offs = Quaternion.Euler(targetRot) * Quaternion.Inverse(part.transform.rotation) * newOffset;
        targetPos = movePos.position + offs;
      }
      _isMovingPart = true;
      MoveCoroutine = WeaponPartRotate.SmoothJumpRotateAround(part.transform, targetRot, targetPos, jumpHeight, duration, () =>
      {
        _isMovingPart = false;
        onComplete?.Invoke();
      });
      StartCoroutine(MoveCoroutine);
      return targetPos;
    }

    protected void SceneSwitchState(WeaponState state)
    {
      // Looks up the GunRepairScene on every switch and throws if none exists.
      FindObjectOfType<GunRepairScene>().SwitchState(state);
    }
  }
}

/*
 * Runs the paint scene's props and spray can. Entering the scene switches to the initial camera,
 * lifts and tilts each falling object by a random amount and hands it to physics, then freezes all
 * of them two seconds later. Leaving the scene shrinks each object away over its own random time
 * and waits for the slowest one. Picking up the tool shakes it, and the spray trigger plays a
 * press or release animation on the can.
 */
using System.Collections;
using Cinemachine;
using DG.Tweening;
using UnityEngine;

namespace GunAssembly
{
  [RequireComponent(typeof(SceneTexturePaintSprayTool))]
  public class ScenePaintController : SceneTexturePaintController
  {
    [SerializeField] Transform[] _fallingObjs;
    [SerializeField] Animator _animCan;
    [SerializeField] float _shakeDuration;
    [SerializeField] Vector3 _strength;
    [SerializeField] int _vibrate;
    [SerializeField] float _randomness;

    protected override void OnPickUp()
    {
    }

    public override void OnToolPickUp() => toolCtrl.Tool.DOShakePosition(_shakeDuration, _strength, _vibrate, _randomness);

    public override void OnToolTrigger(bool active)
    {
      var animName = active ? "SprayPress" : "SprayRelease";
      _animCan.Play(animName);
    }

    public override IEnumerator EnterSceneState(WeaponSize size)
    {
      cameraSwitcher.RaiseEvent(initCam);
      foreach (Transform fallObj in _fallingObjs)
      {
        // The lift is 1 plus a value in [-0.5, 0.5], so between 0.5 and 1.5 units; for example, a
        // roll of 0.2 raises the object 1.2 units, giving it room to fall when it turns
        // non-kinematic.
        fallObj.position = fallObj.position + Vector3.up * (1 + Random.Range(-0.5f, 0.5f));
        fallObj.rotation = fallObj.rotation * Quaternion.Euler(0, 0, Random.Range(-20f, 20f));
        fallObj.GetComponent<Rigidbody>().isKinematic = false;
      }
      // This is started rather than yielded, so EnterSceneState returns at once while the objects
      // are still falling.
      StartCoroutine(DisableRB());
      yield break;
    }

    IEnumerator DisableRB()
    {
      // After two seconds each body turns kinematic again, which fixes it wherever it has landed.
      yield return new WaitForSeconds(2);
      foreach (Transform fallObj in _fallingObjs)
      {
        fallObj.GetComponent<Rigidbody>().isKinematic = true;
      }
    }

    public override IEnumerator ExitSceneState()
    {
      float longest = 0;
      foreach (Transform fallObj in _fallingObjs)
      {
        float ran = Random.Range(0.75f, 1);
        // Keeping the longest duration lets the single wait below cover every tween; durations of
        // 0.8, 0.95 and 0.77 give a 0.95 s wait.
        longest = Mathf.Max(ran, longest);
        fallObj.transform.DOScale(0, ran).SetEase(Ease.OutBack);
      }
      yield return new WaitForSeconds(longest);
    }
  }
}

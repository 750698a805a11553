/*
 * Runs the rinse scene's state changes: on entry it switches to the initial camera held by the
 * SceneRinse on the same object; on exit it slides the water bowl to world x -1.5 over one second
 * and resumes only after the slide completes.
 */
using System.Collections;
using Cinemachine;
using DG.Tweening;
using UnityEngine;

namespace GunAssembly
{
 [RequireComponent(typeof(SceneRinse))]
 public class SceneRinseController : SceneStateController
 {
  [SerializeField] Transform _waterBowl;

  SceneRinse _sceneRinse;

  public override IEnumerator EnterSceneState(WeaponSize size)
  {
   _sceneRinse = GetComponent<SceneRinse>();
   cameraSwitcher.RaiseEvent(_sceneRinse.initCam);
   yield break;
  }

  public override IEnumerator ExitSceneState()
  {
   yield return _waterBowl.DOMoveX(-1.5f, 1).SetEase(Ease.InOutQuad).WaitForCompletion();
  }
 }
}

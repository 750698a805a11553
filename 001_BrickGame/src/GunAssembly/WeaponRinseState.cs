/*
 * Rinse step of the weapon repair. The player picks parts one at a time and drops each into a
 * bowl; once every part is in, the bowl soaks them while their materials blend, then hands them
 * back one by one to be placed on the ground. _partsInBowl holds the picked parts in order and
 * serves as both the soak counter and the return queue, while _partActive blocks new picks while a
 * part is in hand. World clicks drive the moves: the bowl target before soaking, the ground after.
 * Each return, triggered by the soak-complete event or by a one-second wait after a placement,
 * dequeues the next part, and an empty queue moves on to the next state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UniFramework;
using UnityEngine;

namespace GunAssembly
{
    /// <summary>
    /// Names one material slot on a renderer and the material to put into it; blendMatIndex indexes
    /// the renderer's material array.
    /// </summary>
    [Serializable]
    public class WeaponMatBlend
    {
        public Renderer renderer;
        public Material blendMat;
        public int blendMatIndex;
    }

    /// <summary>
    /// Per-part record of where the part sat before pickup, used to put it back, and the pose the
    /// pickup should move it to.
    /// </summary>
    public class PartRinseInfo
    {
        public WeaponPart part;
        public TransformData originalTransform;
        public TransformData pickUpTransform;
    }

    /// <summary>
    /// Payload for progress UI events; part is left null in plain progress updates.
    /// </summary>
    public class PartRepairUIData
    {
        public WeaponPart part;
        public int progress;
        public int total;
    }

    public class WeaponRinseState : WeaponBaseState
    {
        private readonly WeaponRinseConfig _config;
        private readonly WeaponRinseGlobalConfig _globalConfig;
        private readonly WeaponState _nextState;
        private WeaponPartRotate _partRot;
        /// <summary>
        /// Cached shader property IDs used by the blend tweens in LerpMaterial.
        /// </summary>
        private static readonly int BlendMaskProgress = Shader.PropertyToID("_BlendProgress");
        private static readonly int BlendMaskContrast = Shader.PropertyToID("_BlendContrast");

        private const string BlendMaskContrastName = "_BlendContrast";
        private const string BlendMaskProgressName = "_BlendProgress";
        /// <summary>
        /// Flips once every part is in the bowl. It then refuses further picks and switches world
        /// clicks from the bowl target to the ground.
        /// </summary>
        private bool _didSoak;
        private WeaponPart _partActive;
        private PartRinseInfo _partRinseInfo;
        private WeaponRepairProcess _process;

        private readonly Queue<PartRinseInfo> _partsInBowl = new Queue<PartRinseInfo>();


        public WeaponRinseState(WeaponController weapon, WeaponRinseConfig config,
            WeaponRinseGlobalConfig globalConfig, WeaponState nextState, WeaponState transition) : base(
            weapon, transition)
        {
            _config = config;
            _globalConfig = globalConfig;
            _nextState = nextState;
        }

        public override void EnterState()
        {
            _partRot = weapon.GetComponent<WeaponPartRotate>();
            _globalConfig.BlendWaterCompleteSO.OnEventRaised += WaterBlendComplete;
            // Rotation stays off until a picked part finishes its pickup move in
            // PickUpPartComplete.
            _partRot.enabled = false;

            // Must come before SetOutlineActive, which reads the process's part list, and before
            // the progress event, which reads TotalParts.
            _process = weapon.SetRepairType(WeaponRepairType.Metallic);

            weapon.pickUpPartCompletedSO.OnEventRaised += PickUpPartComplete;

            GameEvent.AddEventListener<GameObject>(GunInputEvent.ON_WORLD_CLICK, WorldClick);
            GameEvent.Send(GunEvent.UPDATE_PROGRESS,
                new PartRepairUIData() { progress = 0, total = _process.TotalParts });
            SetOutlineActive(true);
            SetMaterial();
            ToggleToPrimitiveCollider();
        }

        private void ToggleToPrimitiveCollider()
        {
            // Mesh colliders are turned off and box colliders on across all children, inactive
            // ones included, so part clicks hit the boxes.
            foreach (var collider in weapon.GetComponentsInChildren<MeshCollider>(true)) collider.enabled = false;
            foreach (var box in weapon.GetComponentsInChildren<BoxCollider>(true)) box.enabled = true;
        }

        private void WorldClick(GameObject obj)
        {
            // Ignores clicks made with no part in hand and clicks on objects in the Guns layer.
            if (_partActive is null || obj.layer == LayerMask.NameToLayer("Guns")) return;
            // Before soaking, only the bowl target accepts the part; after soaking, only the
            // ground does. Clicks on other names do nothing.
            if (_didSoak == false && obj.name == _globalConfig.PickUpTargetName)
            {
                MoveToBowl();
            }

            if (_didSoak == true && obj.name == _globalConfig.GroundName)
            {
                MoveToGround();
            }
        }

        private void MoveToBowl()
        {
            _partActive.transform.DOKill();
            _globalConfig.CancelAnim.RaiseEvent();
            // Restores the rotation the part had before pickup and stops the rotator before the
            // part is moved into the bowl.
            WeaponPartRotate.Rotate(_partActive.transform, _partRinseInfo.originalTransform.rot);
            _partRot.enabled = false;
            _partRot.ClearObjRot();
            weapon.MovePart.RaiseEvent(_partActive.gameObject);

            // When this was the last part the soak starts now; because the queue already holds the
            // part from pickup, the 4th drop of 4 parts triggers it.
            VerifyTransitionToSoak();
            _partActive = null;
            // Outlines come back only on parts not yet in the bowl.
            SetOutlineActive(true);
            _globalConfig.ToggleBowlOutlineSO.RaiseEvent(false);
            GameEvent.Send(GunEvent.UPDATE_PART_DONE);
            GameEvent.Send(GunEvent.UPDATE_PROGRESS,
                new PartRepairUIData() { progress = _partsInBowl.Count, total = _process.TotalParts });
        }

        private void MoveToGround()
        {
            _globalConfig.CancelAnim.RaiseEvent();
            _partRot.enabled = false;
            _partRot.ClearObjRot();
            // The part jumps back to its original position with a height of 0.1 and one hop over
            // one second, while its rotation is restored in half a second.
            _partActive.transform.DOJump(_partRinseInfo.originalTransform.pos, 0.1f, 1, 1f);
            _partActive.transform.DORotate(_partRinseInfo.originalTransform.rot, 0.5f);
            _partActive = null;
            // After one second the next part is lifted from the bowl; if none remain, the state
            // ends.
            weapon.StartCoroutine(WaitNextPartPickup());

            GameEvent.Send(GunEvent.UPDATE_PART_DONE);
            // The part was already dequeued, so the count is what is left in the bowl. After the
            // first of 4 parts is placed, 3 remain and progress reads 1.
            GameEvent.Send(GunEvent.UPDATE_PROGRESS,
                new PartRepairUIData()
                    { progress = _process.TotalParts - _partsInBowl.Count, total = _process.TotalParts });

            _partRinseInfo = null;
        }


        private void SetMaterial()
        {
            // The shared-material array is copied, edited and reassigned, because changing the
            // returned array alone does not change the renderer.
            foreach (var blendMat in _config.BlendMats)
            {
                var mats = blendMat.renderer.sharedMaterials;
                mats[blendMat.blendMatIndex] = blendMat.blendMat;
                blendMat.renderer.sharedMaterials = mats;
            }
        }

        public override void ExitState()
        {
            GameEvent.RemoveEventListener<GameObject>(GunInputEvent.ON_WORLD_CLICK, WorldClick);
            weapon.pickUpPartCompletedSO.OnEventRaised -= PickUpPartComplete;
            SetOutlineActive(false);
            _globalConfig.BlendWaterCompleteSO.OnEventRaised -= WaterBlendComplete;
        }


        private IEnumerator SetDisassembly(PartAnimState rootNode)
        {
            var queue = new Queue<PartAnimState>(new[] { rootNode });
            var deepest = weapon.FindDeepest(weapon.rootState, n => true);

            while (queue.Any())
            {
                var node = queue.Dequeue();

                foreach (var child in node.subStates)
                    queue.Enqueue(child);

                node.active = true;
                weapon.Animator.Play(node.name, 0, 1f);

                if (deepest.name == node.name)
                {
                    yield return null;
                    weapon.Animator.Play("RestGun", 0, 1f);
                }

                if (node.obj != null) node.obj.TryGetComponent(out Rigidbody rb);

                yield return null;
            }

            weapon.Animator.enabled = false;
        }


        public override bool OnPartSelected(WeaponPart part)
        {
            // Refuses parts already in the bowl, any pick after soaking, and any pick while
            // another part is in hand.
            if (_partsInBowl.Any(p => p.part == part) || _didSoak || _partActive != null)
                return false;

            Debug.Log(part.partName + " clicked!!");
            // Looks up the pickup pose by part name and falls back to default when no entry
            // matches.
            var config = _config.PickupConfigs.FirstOrDefault(n => n.key == part.partName)?.pickUpTransform ?? default;
            // Captures the part's transform now, before the pickup moves it, so MoveToBowl and
            // MoveToGround can restore it later.
            _partRinseInfo = new PartRinseInfo
            {
                part = part, originalTransform = new TransformData(part.transform),
                pickUpTransform = config
            };

            // The part is enqueued at pickup rather than on the drop, so the progress sent below
            // already includes it.
            _partsInBowl.Enqueue(_partRinseInfo);

            SetOutlineActive(false);
            PickupPart();

            _globalConfig.ToggleBowlOutlineSO.RaiseEvent(true);
            GameEvent.Send(GunEvent.ON_UPDATE_PART,
                new PartRepairUIData() { part = part, progress = _partsInBowl.Count, total = _process.TotalParts });

            return true;
        }

        private void PickupPart()
        {
            weapon.pickUpPartSO.RaiseEvent(_partRinseInfo.part, _partRinseInfo.pickUpTransform);
            // _partActive is set as soon as the pickup event is raised; rotation is enabled only
            // later, in PickUpPartComplete.
            _partActive = _partRinseInfo.part;
        }

        private void PickUpPartComplete(WeaponPart part, TransformData pickupConfig)
        {
            _partRot.enabled = true;
            _partRot.SetObjRot(part.gameObject);
        }

        private void SetOutlineActive(bool shouldBeActive)
        {
            foreach (var part in _process.Config.parts)
            {
                // Parts already queued for the bowl always lose their outline; all other parts
                // follow the flag.
                bool partActive = _partsInBowl.Any(p => p.part == part) ? false : shouldBeActive;
                part.GetComponent<Outline>().enabled = partActive;
            }
        }

        #region BLEND

        private void VerifyTransitionToSoak()
        {
            // The soak begins only when every part of the process is queued.
            if (_partsInBowl.Count != _process.TotalParts)
                return;

            _didSoak = true;
            GameEvent.Send(GunEvent.UPDATE_PART_DONE);
            weapon.StartCoroutine(WaitWaterSoak());
            LerpMaterial();
        }

        private void LerpMaterial()
        {
            foreach (var partInfo in _partsInBowl)
            {
                // Parts are made kinematic before their materials blend.
                partInfo.part.GetComponent<Rigidbody>().isKinematic = true;
                foreach (var meshRenderer in partInfo.part.GetComponentsInChildren<MeshRenderer>())
                foreach (var mat in _config.BlendMats)
                    if (mat.renderer == meshRenderer)
                    {
                        // For each renderer, only the first matching blend config is used; its
                        // contrast tweens to 0 and its blend progress to 1 over the configured
                        // duration.
                        mat.renderer.materials[mat.blendMatIndex].DOFloat(0f, BlendMaskContrast,
                            _globalConfig.BlendAnimDuration);
                        mat.renderer.materials[mat.blendMatIndex].DOFloat(1f, BlendMaskProgress,
                            _globalConfig.BlendAnimDuration);
                        break;
                    }
            }
        }

        #endregion

        #region NEXT PART

        private IEnumerator WaitWaterSoak()
        {
            // Waits one second before the water blend event receives the whole bowl queue.
            yield return new WaitForSeconds(1f);
            _globalConfig.BlendWaterSO.RaiseEvent(_partsInBowl);
        }

        private IEnumerator WaitNextPartPickup()
        {
            yield return new WaitForSeconds(1f);
            MovePartFromBowl();
        }

        private void WaterBlendComplete()
        {
            MovePartFromBowl();
        }

        private void MovePartFromBowl()
        {
            // An empty queue means every part has been placed back, so control passes to the next
            // state.
            if (_partsInBowl.Count <= 0)
            {
                SwitchSceneState(_nextState);
                return;
            }

            _globalConfig.MovePartFromBowl.RaiseEvent();
            // Parts come back out in the order they were put in.
            _partRinseInfo = _partsInBowl.Dequeue();
            _partActive = _partRinseInfo.part;
            _partActive.GetComponent<Rigidbody>().isKinematic = true;
            weapon.pickUpPartSO.RaiseEvent(_partRinseInfo.part, _partRinseInfo.pickUpTransform);
            _globalConfig.PartCompleted.RaiseEvent();
            GameEvent.Send(GunEvent.ON_UPDATE_PART,
                new PartRepairUIData()
                    { part = _partRinseInfo.part, progress = _process.TotalParts, total = _process.TotalParts });
        }

        #endregion


        public override void PlaySFX(int isAssembly)
        {
        }
    }
}

/*
 * Texture-painting step of the repair. The player picks an unfinished part and drags over it to
 * paint a mask with rays cast from the camera. Once coverage reaches the configured finish
 * percent, the mask is filled in full, the part returns to its original pose and is marked done.
 * _paintParts maps each part of the process to its done flag; Progress counts the done parts, and
 * the state moves on when that count equals the part total. _partActive gates input: drags do
 * nothing without it, and new picks are refused while it is set, until the completion callback
 * clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UniFramework;
using UnityEngine;

namespace GunAssembly
{
    public class WeaponTexturePaintState : WeaponBaseState
    {
        private readonly WeaponTexturePaintConfig _config;
        private readonly WeaponTexturePaintGlobalConfig _globalConfig;

        private static readonly int TransparencyMaskAmount = Shader.PropertyToID("_TransparencyMaskAmount");
        private static readonly int TransparencyMaskContrast = Shader.PropertyToID("_TransparencyMaskContrast");

        private const string TransparencyMaskContrastName = "_TransparencyMaskContrast";
        private const string TransparencyMaskAmountName = "_TransparencyMaskAmount";

        private WeaponPart _partActive;
        private Vector3 _pivotCenter;
        private TexExchangeOmni _texChange;
        private WeaponPartRotate _partRot;
        private bool _fullyPaintingMask;
        private bool _wasDragging;
        private TransformData _originalTransform;
        private WeaponRepairProcess _process;
        private readonly WeaponState _paintType;
        private readonly WeaponState _nextState;
        private readonly WeaponRepairType _repairType;

        private Dictionary<WeaponPart, bool> _paintParts = new Dictionary<WeaponPart, bool>();

        /// <summary>
        /// Recomputed on every read by counting the parts flagged true.
        /// </summary>
        private int Progress => _paintParts.Count(n => n.Value);

        public WeaponTexturePaintState(WeaponController weapon, WeaponTexturePaintConfig config,
            WeaponTexturePaintGlobalConfig globalConfig, WeaponRepairType repairType, WeaponState nextState,
            WeaponState transition) : base(weapon, transition)
        {
            _config = config;
            _globalConfig = globalConfig;
            _paintType = config.state;
            _nextState = nextState;
            _repairType = repairType;
        }

        public override void EnterState()
        {
            WeaponRepairProcess.SetMaterial(_config.BlendMats);
            _process = weapon.SetRepairType(_repairType);
            _globalConfig.readyWeaponBrush.RaiseEvent(_paintType);
            weapon.pickUpPartCompletedSO.OnEventRaised += MovePartCompleted;
            GameEvent.AddEventListener<TouchData>(GunInputEvent.ON_DRAGGING, Dragging);
            GameEvent.AddEventListener<TouchData>(GunInputEvent.ON_DRAG_END, DragEnd);
            GameEvent.Send(GunEvent.UPDATE_PROGRESS,
                new PartRepairUIData() { progress = 0, total = _process.TotalParts });
            _partRot = weapon.GetComponent<WeaponPartRotate>();
            PopulateParts();
            SetOutlineActive(true);
        }

        private void PopulateParts()
        {
            foreach (var part in _process.Config.parts)
                _paintParts.Add(part, false);
        }

        private void SetOutlineActive(bool availableActive)
        {
            foreach (var (part, didComplete) in _paintParts)
            {
                // Finished parts lose their outline for good; unfinished parts follow the flag.
                bool partActive = didComplete ? false : availableActive;
                part.GetComponent<Outline>().enabled = partActive;
            }
        }

        public override bool OnPartSelected(WeaponPart part)
        {
            // The part must belong to the process, because the dictionary indexer requires the
            // key; painted parts and picks made while a part is in hand are refused.
            if (_partActive != null || _paintParts[part]) return false;
            // World position and Euler rotation are captured before the pickup event moves the
            // part; the completion callback tweens back to them.
            _originalTransform = new TransformData
                { pos = part.transform.position, rot = part.transform.rotation.eulerAngles };
            var pickUpConfig =
                _config.pickupConfigs.FirstOrDefault(n => n.key == part.partName)?.pickUpTransform ?? default;
            weapon.pickUpPartSO.RaiseEvent(part, pickUpConfig);
            _texChange = part.GetComponentInChildren<TexExchangeOmni>();
            // _partActive is set here and again in MovePartCompleted, so dragging can already
            // paint while the part is still moving.
            _partActive = part;
            SetOutlineActive(false);

            return true;
        }

        private void Dragging(TouchData touchData)
        {
            if (_partActive == null) return;

            var ray = Camera.main.ScreenPointToRay(touchData.NormalizedPosition);
            var endPos = ray.GetPoint(_globalConfig.rayDistance);
            // The spray ray starts at the camera's position and uses the touch ray's direction;
            // the exchange hits only the Guns layer.
            var sprayTexRay =
                new Ray(Camera.main.transform.position,
                    ray.direction);
            bool hit = _texChange.ExchangeByRay(sprayTexRay, out var hitInfo,
                LayerMask.GetMask("Guns"));
            _globalConfig.rotateTool?.RaiseEvent(ray);
            _globalConfig.placeTool?.RaiseEvent(sprayTexRay, hit, hitInfo);
            Debug.Log(hitInfo);

            // The tool trigger is raised true on every drag frame and false only when the drag
            // ends.
            _globalConfig.triggerToolSO?.RaiseEvent(true);
            RefreshPercent();
        }

        private void DragEnd(TouchData touchData)
        {
            _globalConfig.triggerToolSO?.RaiseEvent(false);
        }

        private void RefreshPercent()
        {
            var percent = _texChange.GetExchangePercent();
            Debug.Log(percent);

            // per is the coverage as a share of the finish percent, e.g. with a 50 finish percent,
            // 0.3 coverage gives per 0.6; the part is done at 1.
            float per = Mathf.Clamp01(percent * 100 / _config.finishBurnishPercent);
            // _fullyPaintingMask makes the completion run once per part: later drags still refresh
            // the percentage, but this branch is skipped until the callback resets the flag.
            if (!_fullyPaintingMask && per >= 1f)
            {
                _fullyPaintingMask = true;
                // After a 2-second delay, the whole mask is drawn with a color tweened from black
                // to white over 2 seconds. The part is released only when that tween finishes,
                // about 4 seconds after the threshold is reached.
                DOVirtual.Color(Color.black, Color.white, 2f, (color) => { _texChange.DrawBrushAll(color); })
                    .SetDelay(2f)
                    .OnComplete(() =>
                    {
                        _partActive.transform.DOMove(_originalTransform.pos, 1f);
                        _partActive.transform.DORotate(_originalTransform.rot, 0.5f);
                        _globalConfig.placePartSO.RaiseEvent();
                        _paintParts[_partActive] = true;
                        // Re-enables the collider that MovePartCompleted turned off.
                        _partActive.GetComponent<Collider>().enabled = true;
                        _partActive = null;
                        _fullyPaintingMask = false;
                        _partRot.enabled = false;
                        GameEvent.Send(GunEvent.UPDATE_PART_DONE);
                        GameEvent.Send(GunEvent.UPDATE_PROGRESS,
                            new PartRepairUIData { progress = Progress, total = _process.TotalParts });
                        SetOutlineActive(true);
                        // Runs after the part is marked done, so the last completion is counted
                        // when CheckProgress compares.
                        CheckProgress();
                    });
            }
        }

        private void CheckProgress()
        {
            // With 3 parts, only the third completion brings Progress to 3 and ends the state.
            if (Progress < _process.TotalParts)
                return;

            SwitchSceneState(_nextState);
        }

        private void MovePartCompleted(WeaponPart part, TransformData targetTransform)
        {
            _partRot.SetObjRot(part.gameObject);
            _partRot.enabled = true;
            part.GetComponent<Collider>().enabled = false;
            _partActive = part;
            GameEvent.Send(GunEvent.ON_UPDATE_PART,
                new PartRepairUIData { part = part, progress = Progress, total = _process.TotalParts });
        }

        public override void ExitState()
        {
            base.ExitState();
            weapon.pickUpPartCompletedSO.OnEventRaised -= MovePartCompleted;
            GameEvent.RemoveEventListener<TouchData>(GunInputEvent.ON_DRAGGING, Dragging);
            GameEvent.RemoveEventListener<TouchData>(GunInputEvent.ON_DRAG_END, DragEnd);
        }

        public override void PlaySFX(int isAssembly)
        {
        }
    }
}

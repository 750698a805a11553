using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniFramework;
using UnityEngine;

namespace GunAssembly
{
    /// <summary>
    /// Disassembly and assembly over the part animation tree: a tapped part plays its clip and is
    /// taken off (active) or put back; the root stays on the gun. Parts come off from the root
    /// outwards and go back on in reverse, and the state moves on once every part is done.
    /// </summary>
    public class WeaponAssembleState : WeaponBaseState
    {
        /// <summary>
        /// Assembly plays the part's clip of this prefix; disassembly plays the clip named as the part.
        /// </summary>
        private const string AssemblePrefix = "Assemble_";

        private readonly WeaponAssemblyConfig _config;
        private readonly bool _isAssembly;
        private readonly WeaponState _nextState;
        private PartAnimState _animating;

        public WeaponAssembleState(WeaponController weapon, WeaponAssemblyConfig config, WeaponState state,
            WeaponState nextState, WeaponState transition) : base(weapon, transition)
        {
            _config = config;
            _isAssembly = state == WeaponState.Assemble;
            _nextState = nextState;
        }

        private int Total => Nodes().Count();
        private int Progress => Nodes().Count(n => n.active != _isAssembly);

        public override void EnterState()
        {
            WeaponRepairProcess.SetMaterial(_config.BlendMats);
            weapon.Animator.enabled = true;
            weapon.SwitchCam.RaiseEvent(weapon.rootState.cam);
            GameEvent.Send(GunEvent.UPDATE_PROGRESS, new PartRepairUIData { progress = Progress, total = Total });
            SetOutlineActive();
        }

        public override bool OnPartSelected(WeaponPart part)
        {
            if (_animating != null) return false;
            var node = weapon.FindDeepest(weapon.rootState, n => n.obj == part && CanMove(n));
            if (node == null) return false;

            _animating = node;
            weapon.Animator.Play(_isAssembly ? AssemblePrefix + node.name : node.name, 0, 0f);
            GameEvent.Send(GunEvent.ON_UPDATE_PART, new PartRepairUIData { part = part, progress = Progress, total = Total });
            weapon.StartCoroutine(AnimDone());
            return true;
        }

        private IEnumerator AnimDone()
        {
            yield return null;
            while (!weapon.AnimatorIsDone())
                yield return null;

            _animating.active = !_isAssembly;
            _animating = null;
            GameEvent.Send(GunEvent.UPDATE_PART_DONE);
            GameEvent.Send(GunEvent.UPDATE_PROGRESS, new PartRepairUIData { progress = Progress, total = Total });
            SetOutlineActive();
            if (Progress >= Total)
                SwitchSceneState(_nextState);
        }

        /// <summary>
        /// A part comes off once its parent is the root or is off itself, and goes back on once all
        /// of its own sub-parts are back.
        /// </summary>
        private bool CanMove(PartAnimState node)
        {
            if (node == weapon.rootState) return false;
            return _isAssembly
                ? node.active && node.subStates.All(n => !n.active)
                : !node.active && (node.parent == weapon.rootState || node.parent.active);
        }

        private IEnumerable<PartAnimState> Nodes(PartAnimState node = null)
        {
            foreach (var child in (node ?? weapon.rootState).subStates)
            {
                yield return child;
                foreach (var sub in Nodes(child))
                    yield return sub;
            }
        }

        private void SetOutlineActive()
        {
            foreach (var node in Nodes())
                if (node.obj != null)
                    node.obj.GetComponent<Outline>().enabled = CanMove(node);
        }

        /// <summary>
        /// Called by the part clips' animation event with 1 while assembling, 0 while taking apart.
        /// </summary>
        public override void PlaySFX(int isAssembly)
        {
            if (_animating == null) return;
            var clip = isAssembly == 1 ? _animating.sfx.assembleSFX : _animating.sfx.disassembleSFX;
            AudioSource.PlayClipAtPoint(clip, weapon.transform.position);
        }
    }
}

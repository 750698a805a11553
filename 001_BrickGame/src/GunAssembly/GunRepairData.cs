/*
 * Holds a weapon's per-step repair setup and the process object that acts on it.
 * WeaponRepairProcess switches off the colliders of parts outside the step and sets the weapon
 * animator. It also animates the step's hidden objects: it records their transforms, tosses them
 * up and sideways with random timings and deactivates them. Later it drops them back from above
 * onto their recorded heights. The placement helpers return how long their tweens run.
 */
using System.Collections;
using System.Linq;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace GunAssembly
{
    [System.Serializable]
    public class WeaponRepairConfig
    {
        public WeaponRepairType repairType;
        public GameObject[] hiddenObjs;
        public WeaponPart[] parts;
        public WeaponMovePart[] reorderedParts;
        /// <summary>
        /// Seconds to wait after recording the hidden objects' transforms before throwing them.
        /// </summary>
        public float throwPartTime;
        /// <summary>
        /// Assigned to the weapon Animator's enabled flag on Enter.
        /// </summary>
        public bool enableAnimator;
    }
    public class WeaponRepairProcess
    {
        public readonly WeaponRepairConfig Config;
        private readonly WeaponController _weapon;
        /// <summary>
        /// One saved transform per hidden object, at the same index as Config.hiddenObjs.
        /// HideUnrelatedObjs fills it, and PlaceUnrelatedObjs reads it.
        /// </summary>
        private TransformData[] _unrelatedPartTrans;
        public int TotalParts => Config.parts.Length;

        public WeaponRepairProcess(WeaponController weapon, WeaponRepairConfig config, WeaponRepairType type)
        {
            _weapon = weapon;
            Config = config;
            // Sized to the hidden-object count so the indexes of the two arrays line up.
            _unrelatedPartTrans = new TransformData[Config.hiddenObjs.Length];
        }

        /// <summary>
        /// Copies each renderer's shared material array, replaces the entry at blendMatIndex and
        /// assigns the array back. The getter returns a copy, so writing only to that copy would
        /// leave the renderer unchanged. An index outside the array throws.
        /// </summary>
        public static void SetMaterial(WeaponMatBlend[] blendsMat)
        {
            foreach (var blend in blendsMat)
            {
                var mats = blend.renderer.sharedMaterials;
                mats[blend.blendMatIndex] = blend.blendMat;
                blend.renderer.sharedMaterials = mats;
            }
        }
        public void Enter()
        {
            bool hideOthers = Config.hiddenObjs.Length > 0;
            // Only the step's own parts keep active colliders while the step runs.
            ToggleOtherPartColliders(false);
            _weapon.Animator.enabled = Config.enableAnimator;
        }
        
        public IEnumerator Exit()
        {
            float t = 0f;
            // Turns the colliders switched off in Enter back on.
            ToggleOtherPartColliders(true);
            if (t > 0)
                yield return new WaitForSeconds(t);
        }

        private void ToggleOtherPartColliders(bool active)
        {
            // A step with no parts leaves every collider in its current state.
            if (Config.parts.Length == 0) return;
            foreach (WeaponPart other in _weapon.WeaponParts)
            {
                // Parts are matched by partName, so any weapon part that shares a name with a step
                // part keeps its collider.
                if (!Config.parts.Any(p => p.partName == other.partName))
                    other.GetComponent<BoxCollider>().enabled = active;
            }
        }
        
        /// <summary>
        /// Tweens each reordered part back to its saved position and rotation over half a second,
        /// and returns that half second.
        /// </summary>
        private float PlaceReorderedParts()
        {
            for (int i = 0; i < Config.reorderedParts.Length; i++)
            {
                //将零件Pos/Rot依次归位
                ref WeaponMovePart partConfig = ref Config.reorderedParts[i];
                partConfig.obj.transform.DOMove(partConfig.originalTrans.pos, .5f);
                partConfig.obj.transform.DORotate(partConfig.originalTrans.rot, .5f);
            }
            return 0.5f;
        }
        
        
        private void SetUnrelatedObjsActive(bool active)
        {
            foreach (var obj in Config.hiddenObjs)
                obj.SetActive(active);
        }
        
        /// <summary>
        /// The transforms are recorded before any movement so that PlaceUnrelatedObjs can restore
        /// them. The throw runs on the weapon's coroutine runner, and the objects are deactivated
        /// only after it ends.
        /// </summary>
        private IEnumerator HideUnrelatedObjs()
        {
            for (int i = 0; i < Config.hiddenObjs.Length; i++)
            {
                _unrelatedPartTrans[i] = new TransformData(Config.hiddenObjs[i].transform);
            }
            yield return new WaitForSeconds(Config.throwPartTime);
            yield return _weapon.StartCoroutine(ThrowObjs());
            SetUnrelatedObjsActive(false);
        }
        
        /// <summary>
        /// 无关物体“丢出去
        /// </summary>
        private IEnumerator ThrowObjs()
        {
            // 第一段抛出去的动画，每个抛出去的时间不一样
            float maxTime = 0;
            foreach (var obj in Config.hiddenObjs)
            {
                // Each object gets its own random duration, and maxTime keeps the longest so the
                // wait covers all of them. For example, durations of 0.8, 1.1 and 0.9 give a 1.1
                // second wait.
                float time = Random.Range(.7f, 1.25f);
                maxTime = Mathf.Max(maxTime, time);
                // DOMoveY takes an end value, so each object moves to world y 0.3 rather than
                // rising by 0.3.
                obj.transform.DOMoveY(.3f, time).SetEase(Ease.OutCubic);
                // The shake starts halfway through the rise and lasts the remaining half, so both
                // finish together.
                obj.transform.DOShakeRotation(time * .5f, Vector3.forward * 15, 10, 90, true, ShakeRandomnessMode.Harmonic).SetDelay(time * .5f);
            }
            
            yield return new WaitForSeconds(maxTime);
            
            // 第二段水平往左落下地面，每个落下去的间隔时间不一样
            float maxFallTime = 0;
            foreach (var obj in Config.hiddenObjs)
            {
                float delay = Random.Range(.0f, .3f);
                float time = Random.Range(.3f, .7f);
                // The wait must cover the delay plus the duration; for example, a delay of 0.2 and
                // a time of 0.6 end at 0.8 seconds.
                maxFallTime = Mathf.Max(maxFallTime, delay + time);
                // DOMoveX also takes an end value, so every object goes to world x 1.
                obj.transform.DOMoveX(1f, time).SetEase(Ease.InExpo).SetDelay(delay);
            }
            
            yield return new WaitForSeconds(maxFallTime);
        }
        
        /// <summary>
        /// 无关物体回归正常
        /// </summary>
        private float PlaceUnrelatedObjs()
        {
            _weapon.Animator.enabled = false;
            float time = 0;
            // This relies on HideUnrelatedObjs having filled _unrelatedPartTrans first, since the
            // saved transforms come from there.
            for (int i = 0; i < _unrelatedPartTrans.Length; i++)
            {
                Config.hiddenObjs[i].SetActive(true);
                // Each object reappears 0.85 to 1.05 units above its saved height (0.75 plus a
                // random 0.1 to 0.3), with its saved x, z and rotation, and then falls to the
                // saved y.
                Config.hiddenObjs[i].transform.position = new Vector3(_unrelatedPartTrans[i].pos.x,_unrelatedPartTrans[i].pos.y+.75f + Random.Range(.1f,.3f), _unrelatedPartTrans[i].pos.z);
                Config.hiddenObjs[i].transform.rotation = Quaternion.Euler(_unrelatedPartTrans[i].rot);
                float currentTime = Random.Range(.5f, 1f);
                time = Mathf.Max(time, currentTime);
                Config.hiddenObjs[i].transform.DOMoveY( _unrelatedPartTrans[i].pos.y, currentTime);
            }
            // The longest fall time, so waiting this long lets every drop finish.
            return time;
        }
    }
}

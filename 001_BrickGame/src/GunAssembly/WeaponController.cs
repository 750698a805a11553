using System;
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using Obfuz;
using UniFramework;
using UnityEngine;

namespace GunAssembly
{
    /// <summary>
    /// Sits on the weapon prefab's second child. Builds one weapon state per entry of the control
    /// config, runs the active one, hands it the world clicks that land on this weapon's parts, and
    /// holds the settings, ammo and event channels the states share.
    /// </summary>
    [ObfuzIgnore(ObfuzScope.All)]
    public class WeaponController : MonoBehaviour
    {
        [SerializeField] private WeaponControlConfig _controlConfig;

        /// <summary>
        /// Root of the part animation tree; Awake links every child to its parent.
        /// </summary>
        public PartAnimState rootState;

        [SerializeField] private FreeLookSettings _freeLookSettings;
        [SerializeField] private ObjPickUpSettings _objPickUpSettings;

        [Header("Fire")]
        [SerializeField] private CinemachineVirtualCameraBase _fireCam;
        [SerializeField] private Transform _bulletSpawn;
        [SerializeField] private GameObject[] _bulletsInMag;
        [SerializeField] private int _magazineAmmoCount = 30;
        [SerializeField] private float _bulletSpread;
        public AudioClip fireSFX;
        public AudioClip reloadSFX;

        [Header("Channels")]
        [SerializeField] private CameraDataEventChannelSO _switchCam;
        [SerializeField] private WeaponStateDataEventChannelSO _activeStateChannel;
        /// <summary>
        /// Raised by a state to ask the scene for its next stage; must be a different asset from
        /// _onWeaponStateChange, or each switch would ask for itself again.
        /// </summary>
        [SerializeField] private WeaponStateDataEventChannelSO _sceneWeaponStateChange;
        /// <summary>
        /// Raised by the scene once a stage has been entered; the active state decides whether the
        /// weapon follows.
        /// </summary>
        [SerializeField] private WeaponStateDataEventChannelSO _onWeaponStateChange;
        public WeaponPartPickupEventChannelSO pickUpPartSO;
        public WeaponPartPickupEventChannelSO pickUpPartCompletedSO;
        [SerializeField] private GameObjectDataEventChannelSO _movePart;
        [SerializeField] private BoolDataEventChannelSO _weaponFire;
        [SerializeField] private IntDataEventChannelSO _onAmmoChange;

        private readonly Dictionary<WeaponState, WeaponBaseState> _states = new();
        private WeaponBaseState _activeState;
        private WeaponRepairConfigRef _repairConfigRef;
        private WeaponRepairProcess _repairProcess;
        private WeaponPart[] _weaponParts;

        public Animator Animator { get; private set; }
        public IEnumerable<WeaponPart> WeaponParts => _weaponParts;
        public FreeLookSettings FreeLookSettings => _freeLookSettings;
        public ObjPickUpSettings ObjPickUpSettings => _objPickUpSettings;
        public CinemachineVirtualCameraBase FireCam => _fireCam;
        public Transform BulletSpawn => _bulletSpawn;
        public GameObject[] BulletsInMag => _bulletsInMag;
        public int MagazineAmmoCount => _magazineAmmoCount;
        public float BulletSpread => _bulletSpread;
        public int CurrentAmmo { get; set; }
        public int AmmoInMag { get; set; }
        public bool IsReloading { get; set; }

        public CameraDataEventChannelSO SwitchCam => _switchCam;
        public WeaponStateDataEventChannelSO ActiveStateChannel => _activeStateChannel;
        public WeaponStateDataEventChannelSO SceneWeaponStateChange => _sceneWeaponStateChange;
        public GameObjectDataEventChannelSO MovePart => _movePart;
        public BoolDataEventChannelSO WeaponFire => _weaponFire;
        public IntDataEventChannelSO OnAmmoChange => _onAmmoChange;

        /// <summary>
        /// Raised by the ShowBullet animation event; fire states show the magazine's rounds again.
        /// </summary>
        public event Action ShowBulletEvent;

        /// <summary>
        /// Runs inside Instantiate, so the states exist before the spawner's first SwitchState.
        /// </summary>
        private void Awake()
        {
            Animator = GetComponent<Animator>();
            _repairConfigRef = GetComponent<WeaponRepairConfigRef>();
            _weaponParts = GetComponentsInChildren<WeaponPart>(true);
            LinkParents(rootState);
            BuildStates();
        }

        private void OnEnable()
        {
            GameEvent.AddEventListener<GameObject>(GunInputEvent.ON_WORLD_CLICK, OnWorldClick);
            if (_onWeaponStateChange != null)
                _onWeaponStateChange.OnEventRaised += OnSceneStateChanged;
        }

        private void OnDisable()
        {
            GameEvent.RemoveEventListener<GameObject>(GunInputEvent.ON_WORLD_CLICK, OnWorldClick);
            if (_onWeaponStateChange != null)
                _onWeaponStateChange.OnEventRaised -= OnSceneStateChanged;
        }

        private void Update()
        {
            _activeState?.Tick();
        }

        private void OnDestroy()
        {
            _activeState?.Destroy();
            _activeState = null;
        }

        /// <summary>
        /// Exits the active state and enters the one built for newState. A state with no entry in
        /// the control config is ignored, and the active state is not entered twice.
        /// </summary>
        public void SwitchState(WeaponState newState)
        {
            if (!_states.TryGetValue(newState, out var next))
            {
                Debug.LogWarning($"Weapon state {newState} is not defined in the control config");
                return;
            }

            if (next == _activeState)
                return;

            _activeState?.ExitState();
            _activeState = next;
            _activeState.EnterState();
        }

        /// <summary>
        /// Ends the previous repair step, then starts the one configured for this repair type.
        /// </summary>
        public WeaponRepairProcess SetRepairType(WeaponRepairType type)
        {
            var config = _repairConfigRef.repairConfigs.FirstOrDefault(n => n.repairType == type);
            if (config == null)
            {
                throw new Exception($"Repair config {type} not defined for {name}");
            }

            if (_repairProcess != null)
                StartCoroutine(_repairProcess.Exit());

            _repairProcess = new WeaponRepairProcess(this, config, type);
            _repairProcess.Enter();
            return _repairProcess;
        }

        /// <summary>
        /// True once the current clip of the base layer has played to its end.
        /// </summary>
        public bool AnimatorIsDone()
        {
            return Animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f;
        }

        /// <summary>
        /// Breadth-first search for the deepest node that matches; among nodes at the same depth
        /// the first one reached wins. Returns null when nothing matches.
        /// </summary>
        public PartAnimState FindDeepest(PartAnimState root, Func<PartAnimState, bool> predicate)
        {
            PartAnimState deepest = null;
            int deepestLevel = -1;
            var queue = new Queue<(PartAnimState node, int level)>();
            if (root != null)
                queue.Enqueue((root, 0));

            while (queue.Count > 0)
            {
                var (node, level) = queue.Dequeue();
                if (level > deepestLevel && predicate(node))
                {
                    deepest = node;
                    deepestLevel = level;
                }

                foreach (var child in node.subStates)
                    queue.Enqueue((child, level + 1));
            }

            return deepest;
        }

        // Animation events: the clips call these by name on this object.
        public void PlaySFX(int isAssembly) => _activeState?.PlaySFX(isAssembly);

        public void ShellEject() => _activeState?.ShellEject();

        public void ShowBullet() => ShowBulletEvent?.Invoke();

        private void OnWorldClick(GameObject obj)
        {
            // Only this weapon's own parts are passed on; other hits (bowl, ground, other guns)
            // are left to the listeners that want them.
            if (_activeState == null || !obj.TryGetComponent(out WeaponPart part) ||
                !_weaponParts.Contains(part))
                return;

            _activeState.OnPartSelected(part);
        }

        private void OnSceneStateChanged(WeaponState state)
        {
            if (_activeState == null)
                SwitchState(state);
            else
                _activeState.VerifyStateChange(state);
        }

        private static void LinkParents(PartAnimState node)
        {
            if (node == null) return;
            foreach (var child in node.subStates)
            {
                child.parent = node;
                LinkParents(child);
            }
        }

        /// <summary>
        /// The kind of state comes from the state config listed for it in WeaponRepairConfigRef:
        /// rinse, texture paint, assembly or fire. A stage without one gets the free-look default state.
        /// </summary>
        private void BuildStates()
        {
            var transitions = _controlConfig.weaponStateTransitions;
            for (int i = 0; i < transitions.Length; i++)
            {
                var state = transitions[i].name;
                var transition = transitions[i].nextStates;
                var stateConfig = _repairConfigRef != null
                    ? _repairConfigRef.stateConfigs.FirstOrDefault(n => n != null && n.state == state)
                    : null;

                WeaponBaseState weaponState = stateConfig switch
                {
                    WeaponRinseConfig rinse => new WeaponRinseState(this, rinse,
                        GetGlobalConfig<WeaponRinseGlobalConfig>(state), NextStateOf(i), transition),
                    WeaponTexturePaintConfig paint => new WeaponTexturePaintState(this, paint,
                        GetGlobalConfig<WeaponTexturePaintGlobalConfig>(state), RepairTypeOf(state),
                        NextStateOf(i), transition),
                    WeaponAssemblyConfig assembly => new WeaponAssembleState(this, assembly, state, NextStateOf(i), transition),
                    WeaponFireConfig when state == WeaponState.FireAuto => new WeaponFireAutoState(this, transition),
                    WeaponFireConfig => new WeaponFireSemiState(this, transition, state == WeaponState.Inspect),
                    _ => new WeaponDefaultState(this, transition)
                };
                _states.TryAdd(state, weaponState);
            }
        }

        /// <summary>
        /// A global config serves every state whose flag it carries.
        /// </summary>
        private T GetGlobalConfig<T>(WeaponState state) where T : WeaponGlobalConfig
        {
            return _controlConfig.globalConfigs.OfType<T>().FirstOrDefault(n => (n.state & state) != 0);
        }

        /// <summary>
        /// Stages run in the order they are listed, so a finished stage moves on to the first later
        /// entry its nextStates allow; failing that, to the lowest state in the mask.
        /// </summary>
        private WeaponState NextStateOf(int index)
        {
            var transitions = _controlConfig.weaponStateTransitions;
            var allowed = transitions[index].nextStates;
            for (int i = index + 1; i < transitions.Length; i++)
            {
                if ((allowed & transitions[i].name) != 0)
                    return transitions[i].name;
            }

            return (WeaponState)((int)allowed & -(int)allowed);
        }

        /// <summary>
        /// Wood stages work on the wooden parts; every other texture stage on the metal ones.
        /// </summary>
        private static WeaponRepairType RepairTypeOf(WeaponState state)
        {
            return (state & (WeaponState.WoodSand | WeaponState.WoodOil)) != 0
                ? WeaponRepairType.Wood
                : WeaponRepairType.Metallic;
        }
    }
}

/*
 * For each GameObject raised on the channel, freezes its physics and hops it with a DOTween jump
 * to a random point in a rectangular area, then restores physics when the jump ends. It listens
 * only while enabled.
 */
using DG.Tweening;
using Obfuz;
using UnityEngine;

namespace GunAssembly
{
    [ObfuzIgnore]
    public class AnimToArea : MonoBehaviour
    {
        [SerializeField] private Transform _moveArea;
        [SerializeField] private GameObjectDataEventChannelSO _animObj;

        private void Start()
        {
        }

        private void OnEnable()
        {
            _animObj.OnEventRaised += AnimObj;
        }

        private void OnDisable()
        {
            _animObj.OnEventRaised -= AnimObj;
        }

        private void AnimObj(GameObject obj)
        {
            var rb = obj.GetComponent<Rigidbody>();
            rb.isKinematic = true;
            var col = obj.GetComponent<Collider>();
            // Half the area's scale minus the collider's half-width keeps the whole collider
            // inside. The area's local Y scale serves as its Z depth. For example, scale 4 and
            // extent 0.5 give a range of ±1.5.
            var offsetX = _moveArea.transform.localScale.x / 2 - col.bounds.extents.x;
            var offsetZ = _moveArea.transform.localScale.y / 2 - col.bounds.extents.z;
            var offset = col.bounds.center - obj.transform.position;
            // Subtracting the offset of the collider's centre from the pivot puts the collider
            // centre, not the pivot, on the random point.
            var randomPos = new Vector3(Random.Range(_moveArea.transform.position.x - offsetX,
                                            _moveArea.transform.position.x + offsetX) - offset.x,
                _moveArea.position.y,
                Random.Range(_moveArea.position.z - offsetZ, _moveArea.position.z + offsetZ) - offset.z);
            obj.transform.DOJump(
                    randomPos,
                    0.5f,
                    1, 0.5f)
                .OnComplete(() => { rb.isKinematic = false; });
        }
    }
}

/*
 * Moves the object along one chosen world axis as a sine wave around the position it had when
 * enabled, leaving the other two axes untouched.
 */
using Obfuz;
using UnityEngine;

namespace GunAssembly
{
    [ObfuzIgnore]
    public class SinAnim : MonoBehaviour
    {
        [SerializeField] private float _speed;
        [SerializeField] private float _amplitude;
        [SerializeField] private float _startTime;
        [SerializeField] private Vector3 _startPos;
        [SerializeField] private Axis _axis;

        private float _basePos;
        private float _currentTime;

        private void OnEnable()
        {
            // The axis value indexes the Vector3, so it must be 0, 1 or 2.
            _basePos = transform.position[(int) _axis];
            _currentTime = _startTime;
        }

        private void Update()
        {
            // Example: amplitude 2, speed 1, time pi/2 gives base plus 2.
            var currentPos = _basePos + _amplitude * Mathf.Sin(_speed * _currentTime);
            var pos = transform.position;
            pos[(int) _axis] = currentPos;
            transform.position = pos;

            _currentTime += Time.deltaTime;
        }
    }
}

/*
 * Shooting target that flashes its renderer to a hit colour and fades back to the source colour.
 * Hit returns fixed hit data that is built in Start.
 */
using DG.Tweening;
using Obfuz;
using UnityEngine;

namespace GunAssembly
{
    [ObfuzIgnore(ObfuzScope.All)]
    public class WeaponTarget : MonoBehaviour
    {
        [SerializeField] private Renderer _rend;
        [SerializeField] private Color _sourceColor;
        [SerializeField] private Color _hitColor;
        [SerializeField] private float _hitDelay;
        [SerializeField] [Range(1, 5)] private int _targetOrder = 1;
        [SerializeField] private int _hitFontSize;

        private TargetHitData _hitData;
        private void Start()
        {
            _hitData = new TargetHitData
            {
                targetColor = _sourceColor,
                targetTextFontSize = _hitFontSize,
                targetOrder = _targetOrder
            };
        }

        public TargetHitData Hit()
        {
            // The fade is tagged with gameObject as its id, so killing by that id stops an
            // unfinished fade and a repeat hit restarts from the hit colour.
            DOTween.Kill(gameObject);
            // Renderer.material gives this renderer its own material instance, so other objects
            // that share the original material keep their colour.
            _rend.material.color = _hitColor;
            _rend.material.DOColor(_sourceColor, _hitDelay).SetId(gameObject);
            // Returns the same instance every time; it is null if Hit runs before Start.
            return _hitData;
        }

        
    }
}

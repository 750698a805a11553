/*
 * Paint tool contract: expose its Transform, pick it up, and place it over a time with a DOTween
 * callback.
 */
using DG.Tweening;
using UnityEngine;

namespace GunAssembly
{
    public interface ISceneTexturePaintTool
    {
        Transform Tool { get; }
        void PickUpTool();
        void PlaceToolOnFloor(float time, TweenCallback onComplete);
    }
}

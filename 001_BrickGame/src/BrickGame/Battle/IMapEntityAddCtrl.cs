/*
 * Two map entity hooks: BeforeAddLoad gets place data only, PostProcessAdd also a GameObject and
 * entity data.
 */
using UnityEngine;

namespace BrickGame.Battle
{
    public interface IMapEntityAddCtrl
    {
        void BeforeAddLoad(MapEntityCtrl ctrl, PlaceData placeData);

        void PostProcessAdd(MapEntityCtrl ctrl, GameObject gameObject, PlaceData placeData, EntityData entityData);
    }
}

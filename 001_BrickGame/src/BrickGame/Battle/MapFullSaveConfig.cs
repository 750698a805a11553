/*
 * Serializable bundle of a map's constant, size, entity, placement and win configs, kept together
 * as one object.
 */
using System;
using System.Collections.Generic;

namespace BrickGame.Battle
{
    [Serializable]
    public class MapFullSaveConfig
    {
        public MapConstConfig ConstConfig;
        public MapSizeConfig SizeConfig;
        public List<MapEntityConfig> EntityConfigList;
        public List<MapPlaceConfig> PlaceConfigList;
        public MapWinConfig WinConfig;
    }
}

/*
 * Serializable placement record that links a place id to an entity id, with grid position, size
 * and an overlay flag read from a MapPlaceConfig. Neither constructor fills PosList, which starts
 * empty.
 */
using BrickGame.Config;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrickGame.Battle
{
    [Serializable]
    public class PlaceData
    {
        public string Id;
        public string EntityId;
        public Vector2Int Pos;
        public Vector2Int Size;
        public bool IsOverlay;

        public List<Vector2Int> PosList = new List<Vector2Int>();

        public PlaceData() { }
        public PlaceData(MapPlaceConfig placeConfig)
        {
            Id = placeConfig.Id;
            Pos = placeConfig.Pos.ToVector2Int();
            EntityId = placeConfig.EntityId;
            Size = placeConfig.Size.ToVector2Int();
            IsOverlay = placeConfig.IsOverlay;
        }
    }
}

/*
 * Stores UI-side battle values: an energy panel transform, map background position and scale, icon
 * positions keyed by id, a lose-result dictionary and out-of-game item selections. Init only
 * empties MapBattleLoseResultItemDict.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BrickGame.Battle
{
    /// <summary>
    ///     地图UI
    /// </summary>
    public class BattleUIData : IBattleData
    {
        public Transform UIEnergyPanelTransform;// 能量条的引用
        
        public float UIMapViewBackBGPosY { get; set; }
        public float UIMapViewBackBGPosX { get; set; }

        public float UIMapViewBackBGScale { get; set; } = 1;

        public float UIWorldPosScale { get; set; } = 1;

        public float WinAnimClipTime;
        public Vector2 BattleMapTopGoldFlyIconPos;

        public List<Vector2> ContinuousWinBuffIconPosList = new List<Vector2>();
        public Dictionary<string, object> MapBattleLoseResultItemDict = new(); //战斗失败时候方块的击杀数 - 用于对应方块破碎提示
        
        public Dictionary<string, Vector2> TargetItemPosDict = new();

        public Dictionary<string, Vector2> UIBuffSliderIconPosDict = new(); //Buff进度条位置

        public Dictionary<int, Vector2> ContinuousWinBuffIconPosDict = new();

        public Dictionary<int, bool> OutGameItemsSelectDict = new(); //局外选中道具

        public float ContinuousWinBuffDelayTime;

        public void Init()
        {
            Clear();
        }
        private void Clear()
        {
            MapBattleLoseResultItemDict.Clear();
        }
        public void ClearOutGameItemsSelect()
        {
            // Assigns a new dictionary instead of clearing the old one, so anyone holding the old
            // reference still sees the old selections.
            OutGameItemsSelectDict = new Dictionary<int, bool>();
        }
        public void SetOutGameItemsSelect(int itemId, bool isSelect)
        {
            // Dictionary.Add throws if itemId is already present. ClearOutGameItemsSelect must run
            // before an item is selected again.
            OutGameItemsSelectDict.Add(itemId, isSelect);
        }
    }
}

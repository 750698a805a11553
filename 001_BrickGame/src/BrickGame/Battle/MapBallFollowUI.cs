/*
 * UI label that follows the ball group and shows how many balls there are. On Awake it sets its
 * render sort order in the "Battle" group. From Start it listens for MAP_BALL_COUNT_REFRESH and
 * moves and rewrites the text each time that event arrives.
 */
using UniFramework;
using UniFramework.Utils;
using TMPro;
using UnityEngine;

namespace BrickGame.Battle
{
    public class MapBallFollowUI : EventMono
    {
        public TextMeshProUGUI NumText;

        private void Awake()
        {
            Init();
        }

        private void Start()
        {
            AddEventListener<MapBallFollowUIData>(BrickGame.Battle.BattleEventMapScene.MAP_BALL_COUNT_REFRESH,
                this.OnMapBallCountRefresh);
        }

        private void Init()
        {
            // Uses the UI sort index from MapConst so the label draws in the battle's UI slot.
            RendererUtil.SetRendererSort(this.gameObject, "Battle", (int)MapConst.MapBattleSortIndex.UI);
        }

        private void OnMapBallCountRefresh(MapBallFollowUIData data)
        {
            this.Refresh(data.pos, data.num, data.numAdd);
        }

        /// <summary>
        /// Does nothing when NumText is not assigned. For example, num 5 with numAdd 2 shows
        /// "×5+2", while numAdd 0 shows "×5".
        /// </summary>
        public void Refresh(Vector3 pos, int num, int numAdd = 0)
        {
            if (NumText == null)
            {
                return;
            }

            // Keeps the x and y of the world position and sets z to 0.
            NumText.transform.position = new Vector3(pos.x, pos.y, 0);
            NumText.text = numAdd > 0 ? $"×{num}+{numAdd}" : $"×{num}";
        }
    }
}

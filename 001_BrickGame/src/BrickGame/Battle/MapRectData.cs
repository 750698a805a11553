/*
 * Map bounds stored as a center point and a size.
 */
using UnityEngine;

namespace BrickGame.Battle
{
    public class MapRectData:IBattleData
    {
        public float width;
        public float height;
        public float centerX;
        public float centerY;


        public float UnderBgWidth;

        public Vector2 Center => new(centerX, centerY);

        public float UnderBgHeight;

        /// <summary>
        /// Converts the center to the lower-left corner: width 10 centered at x 0 starts at x -5.
        /// </summary>
        public Rect Rect => new(centerX - width*0.5f, centerY - height*0.5f, width, height);



    }
}

/*
 * Inspector values for the result window, which reads sliderAniTime for its gun part slider.
 */
using UnityEngine;

namespace BrickGame.Battle
{
    public class BattleResultViewWinParam : MonoBehaviour
    {
        public int AudioId = 37;
        public float sliderAniTime = 1f;
    }
}

/*
 * A class with only a public parameterless constructor and no state.
 */
using UniFramework.Pooling;
using UnityEngine;

namespace BrickGame.Items
{
    public class LevelGoalItem
    {
        public LevelGoalItem()
        {
        }
    }
}

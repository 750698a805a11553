/*
 * A battle system whose Init, effect preload and playback methods, and Dispose all have empty
 * bodies, so calling any of them has no effect.
 */
using UnityEngine;
using Cysharp.Threading.Tasks;
using System;
using UniFramework;

namespace BrickGame.Battle
{
    public class BattleEffectSystem : IBattleSystem, IDisposable
    {
        public void Init(BattleBase battle)
        {
        }

        /// <summary>
        /// The static methods are called without an instance, so they need no Init call first.
        /// </summary>
        public static void PreLoadEffectByName(string hitEffectName, int ceilToInt)
        {
        }

        public static void PlayEffect(string effectUrl, Vector2 effectPos, Color itemColor, int expSize, float playSpeed)
        {
        }

        public static void PlayHitEffect(string hitEffectName, Vector2 effectPos, int sortingIndex, float playSpeed)
        {
        }

        #region Dispose

        public void Dispose()
        {
        }

        #endregion
    }
}

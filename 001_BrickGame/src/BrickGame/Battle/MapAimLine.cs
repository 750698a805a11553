/*
 * Holds the aim display parts for a shooter. MapAimLine fills missing component references from
 * AimStart on Awake and resets the aim to a hidden default at a given X. The two small components
 * carry the turret's move tuning and the anchor objects of its start point.
 */
using DG.Tweening;
using UnityEngine;

namespace BrickGame.Battle
{
    public class MapAimLine: MonoBehaviour
    {
        public GameObject AimStart;
        public GameObject AimLine;
        public GameObject AimLineExtend;
        public GameObject AimPoint;
        public GameObject AimPointExtend;
        public AimStartParaDict AimStartParaDict;
        public AimStartTB AimStartTB;

        private void Awake()
        {
            // Looks up only components not already assigned in the inspector, and both must sit on
            // AimStart.
            if (this.AimStartParaDict == null)
            {
                this.AimStartParaDict = this.AimStart.GetComponent<AimStartParaDict>();
            }

            if (this.AimStartTB == null)
            {
                this.AimStartTB = this.AimStart.GetComponent<AimStartTB>();
            }
        }

        public void SetAimToDefault(float ballPosX)
        {
            // Killing AimStart's running tweens first stops an active move from overriding the new
            // position.
            AimStart.transform.DOKill();
            AimStart.transform.position = new Vector3(ballPosX, 0, 0);
            AimPoint.SetActive(false);
            AimLine.SetActive(false);
            AimPointExtend.SetActive(false);
            AimLineExtend.SetActive(false);
        }
    }
    
    public class AimStartParaDict : MonoBehaviour
    {
        [Header("炮台移动时长")]
        public float MoveTime = 0.75f;
        [Header("炮台移动曲线")]
        public Ease MoveEase = Ease.OutQuad;
    }

    public class AimStartTB : MonoBehaviour
    {
        public GameObject AimRo;
        public GameObject AimRoPic;
        public GameObject BallNumPos;
        public GameObject AimRoBallPos;
        public GameObject AimGiveUpPos;
    }
}

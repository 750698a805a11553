/*
 * Base camera component that holds the map framing values and adds camera shake by reparenting.
 * Awake caches the Camera and adds a render texture releaser. InitVibrate loads a shake prefab
 * under the camera's current parent and moves the camera beneath it, so the prefab's animator can
 * move the camera; PlayVibrate plays named clips on that animator. OnDestroy puts the camera back
 * under the remembered parent and destroys the prefab. MoveScroll slides the camera vertically
 * between two Y values.
 */
using BrickGame.Utils;
using static UniFramework.GameModule;
using UniFramework.Utils;
using UnityEngine;
using UnityEngine.Assertions;

namespace BrickGame.Battle
{
    [RequireComponent(typeof(Camera))]
    public class MapCameraPCEditor : MonoBehaviour
    {
        // 相机是透视相机
        //=======================
        public int MinWidth = 5;  // 格子最小限制
                                  // 地图中心点
                                  //-----------------------
        public Vector3 MapCenterPoint = Vector3.zero;
        // 格子宽度和格子高度
        public Vector2 MapSize = (Vector2)Vector2Int.zero;

        // 总宽度
        public float CamWorldWidth;
        // 相机高度
        public float CamViewHeight;
        public Camera MapCamera { get; protected set; }
        /// <summary>
        /// x is the Y position at 0 percent and y the Y position at 100 percent for MoveScroll.
        /// </summary>
        public Vector2 MovementStartEnd;
        private float m_Movement;

        private AnimatorPlayController m_AnimatorCtrl;


        protected RenderTextureReleaser m_RenderTextureReleaser;
        private void Awake()
        {
            MapCamera = GetComponent<Camera>();
            if (MapCamera == null)
            {
                Debug.LogError("Camera component is missing on " + this.name);
            }
            
            m_RenderTextureReleaser =this.gameObject.AddComponent<RenderTextureReleaser>();
            
        }

        public virtual void MoveScroll(float currPercent)
        {
            m_Movement = currPercent;
            // Mathf.Lerp clamps the percent to 0..1; e.g. start 0, end 10 and percent 0.3 give Y
            // 3. X and Z keep their current values.
            var targePosY = Mathf.Lerp(MovementStartEnd.x, MovementStartEnd.y, m_Movement);
            this.transform.position =
                new Vector3(transform.position.x, targePosY, transform.position.z);
        }


        // 震动 是一个动画和特效类，层次应该低于表现  用于对相机的效果混合  ，在混合的位置 再混合表现， 
        // 表现有位置修改，也需要有独立的混合管理器

        private Transform m_TempParent;
        public void InitVibrate(string vibratePath)
        {
            // 挂载额外节点
            var part = Resource.LoadGameObject(vibratePath.Replace("\\","/"), this.transform.parent);
            
            // 挂接到视图树上
            m_TempParent = this.transform.parent;

            GameObjectUtil.SetParent(part , m_TempParent.gameObject);
      
            part.transform.localPosition = Vector3.zero;

            // worldPositionStays true keeps the camera's world pose while it moves under the shake
            // node, which was zeroed to sit at the old parent's origin.
            this.transform.SetParent(part.transform , true);
            m_AnimatorCtrl = part.GetAnimatorController();
        }


        public void PlayVibrate(string vibrateName)
        {
            if (m_AnimatorCtrl != null)
            {
                m_AnimatorCtrl.Play(vibrateName);
            }
        }
        
        private void OnDestroy()
        {
            // 单对象销毁   回到初始挂接位置
            if (m_TempParent != null)
            {
                // Destroying only this component leaves the camera object alive. It is moved back
                // to its original parent first so it is not destroyed with the shake prefab, its
                // current parent.
                GameObjectUtil.SetParent(this.gameObject,m_TempParent.gameObject);
            }

            if (m_AnimatorCtrl != null)
            {
                Destroy(m_AnimatorCtrl.gameObject);
            }
        }
    }
}

/*
 * Keeps a composite collider that merges colliders into one physics shape, synced against the
 * entity controller's transform. Init puts it on the CubeCell layer with manual polygon
 * generation, turns off its body, attaches the sync component and then deactivates the object.
 * OnEntityChange only raises a flag. The next OnUpdate briefly activates the object, runs the sync
 * once and deactivates it again, so several changes before an update cost one sync.
 */
using UniFramework.Event;
using UniFramework.Utils;
using UnityEngine;

namespace BrickGame.Battle
{
    public class MapEntityColliderCombineCtrl : BattleMapController, IBattleUpdateController
    {
        private CompositeCollider2D m_Collider;
        private Rigidbody2D m_RB;

        private MapEntityCtrl EntityCtrl => m_Battle.BattleScene.GetController<MapEntityCtrl>();

        private MapEntityColliderCombineSync m_ColliderSync;
        private bool m_NeedOpenColliderCombine;

        protected override void OnInit()
        {
            Init();
            AddEvent();
        }

        private void AddEvent()
        {
        }

        private void Init()
        {
            transform.SetAllLayer(LayerMask.NameToLayer("CubeCell"));
            m_Collider = gameObject.AddComponent<CompositeCollider2D>();
            m_Collider.sharedMaterial = MapConst.MapPhysicsMaterial2D;
            // With manual generation, the composite does not rebuild by itself when its source
            // colliders change.
            m_Collider.generationType = CompositeCollider2D.GenerationType.Manual;
            m_Collider.geometryType = CompositeCollider2D.GeometryType.Polygons;
            m_RB = GetComponent<Rigidbody2D>();
            m_RB.simulated = false;

            m_ColliderSync = gameObject.AddComponent<MapEntityColliderCombineSync>();
            m_ColliderSync.LineTransform = EntityCtrl.transform;
            
            gameObject.SetActive(false);
        }

        public void OnUpdate()
        {
            if (m_NeedOpenColliderCombine)
            {
                m_NeedOpenColliderCombine = false;
                gameObject.SetActive(true);
                m_ColliderSync.RunSync();
                gameObject.SetActive(false);
            }
        }

        public void OnEntityChange()
        {
            m_NeedOpenColliderCombine = true;
        }

        void OnDestroy()
        {
        }
    }
}

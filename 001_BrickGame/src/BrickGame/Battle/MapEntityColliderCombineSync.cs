/*
 * Rebuilds the composite collider from copies of the colliders under LineTransform, then pushes
 * any ball left overlapping it downward. RunSync first hides or destroys the previous copies, then
 * takes pooled box and polygon copies matching each current source. It regenerates the composite
 * geometry and moves overlapping ball colliders down in steps until none overlap or the pass limit
 * is reached.
 */
using System.Collections.Generic;
using UniFramework.Utils;
using UnityEngine;

namespace BrickGame.Battle
{
    [RequireComponent(typeof(CompositeCollider2D))]
    public class MapEntityColliderCombineSync : MonoBehaviour
    {
        /// <summary>
        /// Each push pass moves every overlapping ball 0.2 units down.
        /// </summary>
        private readonly Vector3 m_MoveVec = new Vector3(0, -0.2f, 0);
        
        public Transform LineTransform;

        private CompositeCollider2D m_Collider;
        private ContactFilter2D m_ColliderFilter;
        
        private ObjectPoolUtil<BoxCollider2D> m_BoxPool;
        private ObjectPoolUtil<PolygonCollider2D> m_PolygonPool;

        private readonly List<Collider2D> m_OverlapList = new List<Collider2D>(20);

        private void Awake()
        {
            m_Collider = GetComponent<CompositeCollider2D>();
            // Overlap queries only look at the Ball layer.
            m_ColliderFilter.layerMask = LayerMask.GetMask("Ball");
            m_ColliderFilter.useLayerMask = true;
            
            m_BoxPool = new ObjectPoolUtil<BoxCollider2D>(50);
            m_BoxPool.fnCreateItem = BoxColliderCreate;
            
            m_PolygonPool = new ObjectPoolUtil<PolygonCollider2D>(50);
            m_PolygonPool.fnCreateItem = PolygonColliderCreate;
        }
        
        public void RunSync()
        {
            // Recycling has to come first; otherwise the same pass would recover the fresh copies.
            CycleAll();
            GenAll();
            
            // Transforms are synced before generating, so the copies' new positions shape the
            // geometry, and again afterwards, so the overlap query sees it.
            Physics2D.SyncTransforms();
            m_Collider.GenerateGeometry();
            Physics2D.SyncTransforms();
            
            int cout = 0;
            // Once the pass count exceeds 100 the loop ends, so balls move at most 101 times, 20.2
            // units in all.
            while (Physics2D.OverlapCollider(m_Collider, m_ColliderFilter, m_OverlapList) > 0)
            {
                foreach (var collider in m_OverlapList)
                {
                    Vector3 targetPos = m_MoveVec + collider.transform.position;
                    collider.transform.position = targetPos;
                }
                Physics2D.SyncTransforms();
                
                cout++;
                m_OverlapList.Clear();
                if (cout > 100)
                {
                    break;
                }
            }
        }

        private void GenAll()
        {
            if (LineTransform ==  null)
            {
                return;
            }
            // Only active colliders are found, including one on LineTransform itself; types other
            // than box and polygon are skipped.
            Collider2D[] allCollider = LineTransform.GetComponentsInChildren<Collider2D>();
            foreach (var collider2D in allCollider)
            {
                var boxCollider = collider2D as BoxCollider2D;
                if (boxCollider != null)
                {
                    var addCollider = m_BoxPool.CreateObject();
                    CopyColliderProperties(addCollider,boxCollider);
                    continue;
                }
                
                var polygonCollider = collider2D as PolygonCollider2D;
                if (polygonCollider != null)
                {
                    var addCollider = m_PolygonPool.CreateObject();
                    CopyColliderProperties(addCollider,polygonCollider);
                }
            }
        }

        private void CycleAll()
        {
            Collider2D[] allCollider = transform.GetComponentsInChildren<Collider2D>();
            foreach (var collider2D in allCollider)
            {
                // The composite on this object is itself a Collider2D and must stay.
                if (collider2D.gameObject == gameObject)
                {
                    continue;
                }

                bool recover = false;
                var boxCollider = collider2D as BoxCollider2D;
                if (boxCollider != null)
                {
                    recover = m_BoxPool.RecoverObject(boxCollider);
                }
                else
                {
                    var polygonCollider = collider2D as PolygonCollider2D;
                    if (polygonCollider != null)
                    {
                        recover = m_PolygonPool.RecoverObject(polygonCollider);
                    }
                }

                // A collider the pool takes back is hidden for reuse; one it refuses is destroyed.
                if (recover)
                {
                    collider2D.gameObject.SetActive(false);
                    continue;
                }
                Destroy(collider2D.gameObject);
            }
        }
        
        private void CopyColliderProperties(Collider2D destinationCollider, Collider2D sourceCollider)
        {
            // A copy taken back from a pool was hidden, so it is shown again.
            destinationCollider.gameObject.SetActive(true);
            destinationCollider.transform.position = sourceCollider.transform.position;
            // World position is copied but scale is set to 1, so size and points are used as
            // given; rotation is not copied.
            destinationCollider.transform.localScale = Vector3.one;
            
            // Box copies take size, offset and edgeRadius; polygon copies take offset and points.
            BoxCollider2D boxSourceCollider = sourceCollider as BoxCollider2D;
            if (boxSourceCollider != null)
            {
                (destinationCollider as BoxCollider2D).size = boxSourceCollider.size;
                (destinationCollider as BoxCollider2D).offset = boxSourceCollider.offset;
                (destinationCollider as BoxCollider2D).edgeRadius = boxSourceCollider.edgeRadius;
                return;
            }
            
            PolygonCollider2D polygonSourceCollider = sourceCollider as PolygonCollider2D;
            if (polygonSourceCollider != null)
            {
                (destinationCollider as PolygonCollider2D).offset = polygonSourceCollider.offset;
                (destinationCollider as PolygonCollider2D).points = polygonSourceCollider.points;
            }
        }

        private BoxCollider2D BoxColliderCreate()
        {
            // Copies are hidden children of this object, set to Merge so they feed the composite
            // shape.
            GameObject addObj = GameObjectUtil.AddChild(gameObject, false);
            BoxCollider2D collider = addObj.AddComponent<BoxCollider2D>();
            collider.compositeOperation = Collider2D.CompositeOperation.Merge;
            return collider;
        }
        
        private PolygonCollider2D PolygonColliderCreate()
        {
            GameObject addObj = GameObjectUtil.AddChild(gameObject, false);
            PolygonCollider2D collider = addObj.AddComponent<PolygonCollider2D>();
            collider.compositeOperation = Collider2D.CompositeOperation.Merge;
            return collider;
        }
    }
}

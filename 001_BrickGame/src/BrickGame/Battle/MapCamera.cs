/*
 * Sets up the game camera on top of the editor camera base. It gives the camera a fresh render
 * texture and places the camera straight back from the map centre at the distance where the whole
 * map fits its perspective view. MoveScroll is overridden to do nothing, so the base class's
 * vertical scrolling is off for this camera.
 */
using UnityEngine;
using UniFramework.Utils;
using static UniFramework.GameModule;
using UnityEngine.Assertions;

namespace BrickGame.Battle
{
    public class MapCamera : MapCameraPCEditor
    {
        public RenderTexture InitRendererTexture(
            int targetTextureWidth,
            int targetTextureHeight
        )
        {
            if (MapCamera.targetTexture != null)
            {
                // Frees the previous texture's GPU memory before replacing it; the releaser
                // component is then told the texture changed.
                MapCamera.targetTexture.Release();
            }
            var renderTexture = UniFramework.Utils.RenderTextureCreator.CreateSupportRenderTexture(targetTextureWidth , targetTextureHeight , 24);
            MapCamera.targetTexture = renderTexture;
            m_RenderTextureReleaser?.OnRTChange();
            
            return renderTexture;
        }

        /// <summary>
        /// 根据地图尺寸算出最合适的镜头高度并放置相机
        /// </summary>
        /// <param name="mapCenterPoint"></param>
        /// <param name="mapWidth"></param>
        /// <param name="mapHeight"></param>
        public void InitPosition(Vector3 mapCenterPoint, float mapWidth , float mapHeight)
        {
            MapCenterPoint = mapCenterPoint;
            MapSize = new Vector2(mapWidth, mapHeight);
            UpdateCameraParameters(mapWidth, mapHeight);
            // Vector3.back is -z, so the camera sits CamViewHeight from the map on the -z side and
            // looks along +z with zero rotation.
            transform.position = mapCenterPoint + Vector3.back * CamViewHeight;   // 相机位置
            transform.eulerAngles = new Vector3(0f, 0f, 0f);
        }

        private void UpdateCameraParameters( float mapWidth , float mapHeight)   // 地图宽度
        {
            // 考虑宽度的情况
            var widthViewY  =  mapWidth * 0.5f / (MapCamera.aspect * Mathf.Tan(MapCamera.fieldOfView * 0.5f * Mathf.Deg2Rad));
            // 考虑高度的情况
            var heightViewY =  mapHeight * 0.5f / Mathf.Tan(MapCamera.fieldOfView * 0.5f * Mathf.Deg2Rad);

            // 取更大的值
            CamViewHeight = Mathf.Max(widthViewY, heightViewY);
            // The larger distance makes both dimensions fit. CamWorldWidth is then the visible
            // width at that distance, which BattleMapBackBGCtrl uses to get pixels per world unit.
            CamWorldWidth = MapCamera.aspect * Mathf.Tan(MapCamera.fieldOfView * 0.5f * Mathf.Deg2Rad) * CamViewHeight * 2;
        }

        public override void MoveScroll(float currPercent)
        {
        }
    }
}

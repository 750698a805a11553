/*
 * Integer event ids for map entities: move requests, creation, adding physics data, change, hurt
 * refresh, removal, per-frame trigger and hurt effects, health bar refresh and target destruction.
 * Each static readonly field is computed once from its own name string by RuntimeId.ToRuntimeId,
 * so its value stays fixed for the run.
 */
using UniFramework;

namespace BrickGame.Battle
{
    public class BattleEventEntity
    {
        // 出生，应该弃用
        public static readonly int s_OnEntityFirstInit = RuntimeId.ToRuntimeId("s_OnEntityFirstInit");
        public static readonly int s_AddMapEntityMoveAniTime = RuntimeId.ToRuntimeId("s_AddMapEntityMoveAniTime");
        public static readonly int s_OnItemColliderDestroy = RuntimeId.ToRuntimeId("s_OnItemColliderDestroy");
        // 需要物体位移的事件command
        public static readonly int s_OnMoveUpRequire = RuntimeId.ToRuntimeId("s_OnMoveUpRequire");
        /// <summary>
        /// The down and sped-up down requests have separate ids, so a listener must register for
        /// each one it handles.
        /// </summary>
        public static readonly int s_OnMoveDownRequire = RuntimeId.ToRuntimeId("s_OnMoveDownRequire");
        public static readonly int s_OnMoveDownSpeedUpRequire = RuntimeId.ToRuntimeId("s_OnMoveDownSpeedUpRequire");
        
        // 创建物体数据，即挂点数据
        public static readonly int MAP_ENTITY_CREATE = RuntimeId.ToRuntimeId("MAP_ENTITY_CREATE");
        // 增加物理数据
        public static readonly int MAP_ENTITY_ADD = RuntimeId.ToRuntimeId("MAP_ENTITY_ADD");
        // 刷新物体，可能含逻辑
        public static readonly int MAP_ENTITY_CHANGE = RuntimeId.ToRuntimeId("MAP_ENTITY_CHANGE");
        public static readonly int MAP_ENTITY_HURT_REFRESH = RuntimeId.ToRuntimeId("MAP_ENTITY_HURT_REFRESH");
        // 删除物体
        public static readonly int MAP_ENTITY_REMOVE = RuntimeId.ToRuntimeId("MAP_ENTITY_REMOVE");

        // 触发效果
        public static readonly int MAP_FRAME_ENTITY_TRIGGER = RuntimeId.ToRuntimeId("MAP_FRAME_ENTITY_TRIGGER");
        // 受击效果
        public static readonly int MAP_FRAME_ENTITY_HURT = RuntimeId.ToRuntimeId("MAP_FRAME_ENTITY_HURT");

        // 刷新血条
        public static readonly int MAP_FRESH_HPUI = RuntimeId.ToRuntimeId("MAP_FRESH_HPUI");
        
        // 目标物体已被销毁
        public static readonly int s_TargetItemDestroy = RuntimeId.ToRuntimeId("s_TargetItemDestroy");
    }
}

/*
 * Base for map DTOs. Copy round-trips the source through JSON to get a separate object and hands
 * it to the subclass's OnCopyData. CtorFromJson builds an instance directly from JSON.
 */
using UniFramework.Utils;
using UnityEngine;

namespace BrickGame.Battle
{
    public abstract class MapDTOBase<T> : IBattleData where T : MapDTOBase<T>
    {
        public abstract void Clear();
        protected abstract void OnCopyData(T dto);

        public void Copy(T source)
        {
            var jsonString = JsonUtil.ToString(source);
            var dto = JsonUtil.ToObject<T>(jsonString, false);
            OnCopyData(dto);
        }

        public static T CtorFromJson(string jsonString)
        {
            return JsonUtil.ToObject<T>(jsonString, false);
        }
    }
}

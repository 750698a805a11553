/*
 * Turns an art resource id into an asset path. It looks the id up in the art resource config and
 * can split the entry's name at '@' into a folder and an asset name. It then prefixes a folder
 * chosen by the entry's resource type. Ids of 0 or below give an empty string, and an id missing
 * from the config throws with the id in the message.
 */
using UnityEngine;
namespace BrickGame
{
    public static class ArtResourceUtil
    {
        public static string GetResourcePath(int id, bool needSplit = true)
        {
            string resPath = "";
            string subResPath = "";

            if (id <= 0)
            {
                return "";
            }

            var artResData = ConfigMgr.ArtResConfigAccessor.GetConfig(id);
            if (artResData == null)
            {
                throw new System.Exception($"Art_ResList表没有对应id，找策划：{id}");
            }

            resPath = artResData.name;

            // With splitting, "Hero@Skin" gives Hero/Skin. Without splitting, or with no '@', the
            // name fills both parts, as in Hero/Hero.
            if (needSplit)
            {
                if (artResData.name.Contains("@"))
                {
                    var names = artResData.name.Split('@');
                    resPath = names[0];
                    subResPath = names.Length > 1 ? names[1] : null;
                }
            }

            var modelName = "";
            if (string.IsNullOrEmpty(subResPath))
            {
                modelName = $"{resPath}/{resPath}";
            }
            else
            {
                modelName = $"{resPath}/{subResPath}";
            }

            switch (artResData.res_path_type)
            {
                case ArtResourceType.Map:
                    return $"Assets/Res/Module/Battle/Map/{modelName}";
                case ArtResourceType.Model:
                    return $"Assets/Res/Module/Battle/Model/{modelName}";
                case ArtResourceType.Image:
                    return $"Assets/Res/Module/Battle/Image/{modelName}";
                case ArtResourceType.GunModel:
                    return $"Assets/Res/Module/GunGame/{modelName}";
                // Any other type returns the bare folder/name pair with no prefix.
                default: 
                    return modelName;
            }
        }
    }
}

/*
 * Normalises path strings by turning backslashes into forward slashes and making paths relative to
 * the Unity Assets folder.
 */
using UnityEngine;

namespace UniFramework.Utils
{
    /// <summary>
    /// 文件系统的操作集合
    /// </summary>
    public static class FileSystem
    {
        /// <summary>
        /// 将路径转换为Unix格式
        /// </summary>
        public static string ConvertPathToUnix(this string path)
        {
            // A null path throws here, while GetRegularPath returns null.
            return path.Replace("\\", "/");
        }

        /// <summary>
        /// 获取相对于Assets的路径
        /// </summary>
        public static string GetRelativeAssetPath(this string path)
        {
            path = ConvertPathToUnix(path);
            if (!path.StartsWith("Assets"))
            {
                // With dataPath "C:/Proj/Assets", the path "C:/Proj/Assets/Art/a.png" becomes
                // "/Art/a.png" and then "Assets/Art/a.png".
                path = "Assets" + path.Replace(Application.dataPath, "");
            }
            return path;
        }

        /// <summary>
        /// 获取规范路径
        /// </summary>
        public static string GetRegularPath(string path)
        {
            // Null goes back unchanged instead of throwing.
            if (path == null)
                return null; 
            return path.Replace('\\', '/');
        }
    }
}

/*
 * Front end for JSON conversion that goes through the Newtonsoft-backed IJsonConvert and turns
 * failures into log errors.
 */
using UnityEngine;

namespace UniFramework.Utils
{
    public static class JsonUtil
    {
        private static readonly IJsonConvert m_JsonConvert = NewtonsoftUtil.s_Instance;

        public static string ToString<T>(T obj)
        {
            try
            {
                // Null input and a serializer exception both give an empty string.
                return obj == null ? "" : m_JsonConvert.ToString(obj);
            }
            catch (System.Exception e)
            {
                Debug.LogErrorFormat("JsonUtil ToString Error = {0}", e);
                return "";
            }
        }

        public static T ToObject<T>(string content, bool throwable = false)
        {
            try
            {
                return string.IsNullOrEmpty(content) ? default : m_JsonConvert.ToObject<T>(content);
            }
            catch (System.Exception e)
            {
                Debug.LogErrorFormat("JsonUtil ToObject Fail, error:{0}, content:[{1}]", e.Message, content);
                // When throwable is set the exception is rethrown after logging; otherwise
                // default(T) is returned, as for null or empty content.
                if (throwable)
                {
                    throw;
                }

                return default;
            }
        }
    }
}

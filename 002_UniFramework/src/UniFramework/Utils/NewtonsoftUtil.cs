/*
 * Newtonsoft.Json implementation of IJsonConvert, reached only through s_Instance because the
 * constructor is private.
 */
using UnityEngine;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace UniFramework.Utils
{
    public class NewtonsoftUtil: IJsonConvert
    {
        public static readonly NewtonsoftUtil s_Instance = new NewtonsoftUtil();
        
        private NewtonsoftUtil(){}
        
        
        public string ToString<T>(T t)
        {
            JsonSerializerSettings setting = new JsonSerializerSettings();
            // Null members are left out of the output; when reading, JSON nulls are skipped so
            // target members keep their existing values.
            setting.NullValueHandling = NullValueHandling.Ignore;
            return JsonConvert.SerializeObject(t,setting);
        }
        
        public T ToObject<T>(string content)
        {
            JsonSerializerSettings setting = new JsonSerializerSettings();
            setting.NullValueHandling = NullValueHandling.Ignore;
            return JsonConvert.DeserializeObject<T>(content,setting);
        }
    }
    
}

/*
 * Pairs an ad platform type with its string key/value settings.
 */
using System.Collections.Generic;
using UnityEngine;
using UniFramework;


namespace SDK.Ad
{
    public class AdPlatformConfig
    {
        public AdPlatformType adPlatformType;


        public Dictionary<string, string> keyValue;
    }
}

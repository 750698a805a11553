// Stand-in for Addressables' resource locations and providers (UnityEngine.ResourceManagement.ResourceLocations / .ResourceProviders).
using System;
using UnityEngine.SceneManagement;

namespace UnityEngine.ResourceManagement.ResourceLocations
{
    /// <summary>
    /// Addressables' IResourceLocation also declares ProviderId, Dependencies and Data; this stub
    /// keeps only three members.
    /// </summary>
    public interface IResourceLocation
    {
        string PrimaryKey { get; }
        string InternalId { get; }
        Type ResourceType { get; }
    }

    public class ResourceLocationBase : IResourceLocation
    {
        public ResourceLocationBase(string name, string id, Type resourceType)
        {
            PrimaryKey = name;
            InternalId = id;
            ResourceType = resourceType;
        }

        public string PrimaryKey { get; }
        public string InternalId { get; }
        public Type ResourceType { get; }
        public override string ToString() => PrimaryKey;
    }
}

namespace UnityEngine.ResourceManagement.ResourceProviders
{
    /// <summary>A scene loaded through Addressables (only imported by the project).</summary>
    public struct SceneInstance
    {
        public Scene Scene { get; internal set; }
    }
}

/*
 * Integer event IDs for part updates and progress, each computed once from its string name through
 * RuntimeId.ToRuntimeId.
 */
using UniFramework;
using UnityEngine;

namespace GunAssembly
{
    public static class GunEvent
    {
        public static readonly int ON_UPDATE_PART = RuntimeId.ToRuntimeId("ON_UPDATE_PART");
        
        public static readonly int UPDATE_PART_DONE = RuntimeId.ToRuntimeId("UPDATE_PART_DONE");
        public static readonly int UPDATE_PROGRESS = RuntimeId.ToRuntimeId("UPDATE_PROGRESS");
    }
}

/*
 * Resolves an AssetReference to its address by loading its resource locations synchronously and
 * returning the first location's primary key, or an empty string if there are none.
 */
using UnityEngine;
using UnityEngine.ResourceManagement.ResourceLocations;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UniFramework
{
	public static class AddressablesUtility
	{
		public static string GetAddressFromAssetReference(AssetReference reference)
		{
			var handle = Addressables.LoadResourceLocationsAsync(reference);
			// WaitForCompletion blocks the calling thread until the locations load. The handle is
			// released on both return paths after the key is read.
			var locations = handle.WaitForCompletion();
			if (locations.Count > 0)
			{
				var adr = locations[0].PrimaryKey;
				handle.Release();
				return adr;
			}
			handle.Release();
			return string.Empty;
		}
	}
}

/*
 * Extensions for setting layers and sorting on a hierarchy. SetAllLayer recurses through every
 * child. The two sort methods act on every SpriteRenderer, ParticleSystemRenderer and Canvas on
 * the object and its children, inactive ones included. SetRendererSort gives them one order or
 * adds an offset, while SetRendererSortAutoIncrement hands out consecutive orders, applies
 * RenderSortingAddition boosts, and returns how far above the base the orders reached.
 */
using UnityEngine;

namespace UniFramework.Utils
{
public static class RendererUtil
{
	public static void SetAllLayer(this Transform t, int layer)
	{
		t.gameObject.layer = layer;
		for(int i = 0; i < t.childCount; i++)
		{
			SetAllLayer(t.GetChild(i), layer);
		}
	}
	public static void SetRendererSort(this GameObject g, string layerName, int sortOrder, bool keepChange = false)
	{
        SpriteRenderer[] list = g.GetComponentsInChildren<SpriteRenderer>(true);
        foreach (SpriteRenderer popRender in list)
        {
            popRender.sortingLayerID = SortingLayer.NameToID(layerName);
			if (keepChange)
			{
				// keepChange adds sortOrder to each existing order, so 3 plus 10 gives 13 and the
				// relative spacing is kept.
				popRender.sortingOrder += sortOrder;
			}
			else
			{
				popRender.sortingOrder = sortOrder;

			}
        }

        ParticleSystemRenderer[] list2 = g.GetComponentsInChildren<ParticleSystemRenderer>(true);
        foreach (ParticleSystemRenderer popRender in list2)
        {
            popRender.sortingLayerID = SortingLayer.NameToID(layerName);
			if (keepChange)
			{
				popRender.sortingOrder += sortOrder;
			}
			else
			{
				popRender.sortingOrder = sortOrder;

			}
        }

		Canvas[] list3 = g.GetComponentsInChildren<Canvas>(true);
		foreach (Canvas popRender in list3)
		{
			popRender.sortingLayerID = SortingLayer.NameToID(layerName);
			if (keepChange)
			{
				popRender.sortingOrder += sortOrder;
			}
			else
			{
				popRender.sortingOrder = sortOrder;

			}

		}
	}

    public static int SetRendererSortAutoIncrement(this GameObject g, string layerName, int sortOrder = 0)
    {
        // n counts the components given an order so far; maxOrder is the largest span above
        // sortOrder, taken from n or from a boosted order.
        int n = 0;
        int maxOrder = 0;

        var sprRenderers = g.GetComponentsInChildren<SpriteRenderer>(true);
        foreach (var popRender in sprRenderers)
        {
            popRender.sortingLayerID = SortingLayer.NameToID(layerName);
            popRender.sortingOrder = sortOrder + n;
            n = n + 1;

			if (popRender.GetComponent<RenderSortingAddition>())
			{
				RenderSortingAddition cs = popRender.GetComponent<RenderSortingAddition>();
				if (cs.IsOverride)
				{
					popRender.sortingOrder += cs.SortOrderAddition;
				}
			}

            // Trace with sortOrder 10 and two sprites, the second boosted by 5. The first gets 10
            // and maxOrder 1. The second gets 11+5=16, and 16-10=6 beats max(1,2), so maxOrder
            // becomes 6.
            if (popRender.sortingOrder - sortOrder > Mathf.Max(maxOrder, n))
            {
                maxOrder = popRender.sortingOrder - sortOrder;
            }
            else if (n > maxOrder)
            {
                maxOrder = n;
            }
        }

        var pRenderers = g.GetComponentsInChildren<ParticleSystemRenderer>(true);
        // Walked backwards, skipping disabled renderers without using a number, so the last
        // enabled particle renderer found gets the lowest particle order.
        for (var i = pRenderers.Length - 1; i >= 0; i--)
        {
            if (!pRenderers[i].enabled)
                continue;

            pRenderers[i].sortingLayerID = SortingLayer.NameToID(layerName);
            pRenderers[i].sortingOrder = sortOrder + n;
            n = n + 1;

			if (pRenderers[i].GetComponent<RenderSortingAddition>())
			{
				RenderSortingAddition cs = pRenderers[i].GetComponent<RenderSortingAddition>();
				if (cs.IsOverride)
				{
					pRenderers[i].sortingOrder += cs.SortOrderAddition;
				}
			}

            if (pRenderers[i].sortingOrder - sortOrder > Mathf.Max(maxOrder, n))
            {
                maxOrder = pRenderers[i].sortingOrder - sortOrder;
            }
            else if (n > maxOrder)
            {
                maxOrder = n;
            }
        }

        var uiRenderers = g.GetComponentsInChildren<Canvas>(true);
        foreach (var popRender in uiRenderers)
        {
            popRender.sortingLayerID = SortingLayer.NameToID(layerName);
            // Canvases are numbered last, after all sprites and enabled particle renderers.
            popRender.sortingOrder = sortOrder + n;
            n = n + 1;

			if (popRender.GetComponent<RenderSortingAddition>())
			{
				RenderSortingAddition cs = popRender.GetComponent<RenderSortingAddition>();
				if (cs.IsOverride)
				{
					popRender.sortingOrder += cs.SortOrderAddition;
				}
			}

            if (popRender.sortingOrder - sortOrder > Mathf.Max(maxOrder, n))
            {
                maxOrder = popRender.sortingOrder - sortOrder;
            }
            else if (n > maxOrder)
            {
                maxOrder = n;
            }
        }

        return maxOrder;
    }
}
/// <summary>
/// Per-object setting read by SetRendererSortAutoIncrement: when IsOverride is set,
/// SortOrderAddition is added after the auto order. SetRendererSort does not read it.
/// </summary>
public class RenderSortingAddition : MonoBehaviour
{
	[Header("是否启用排序层级叠加")]
	public bool IsOverride;
	
	[Header("层级，叠加层数")]
	public int SortOrderAddition;
}
}

/*
 * Pairs an SDK SkuType with a string list for a product query.
 */
using System.Collections.Generic;
using BrickGame.Battle;

namespace BrickGame.Purchase
{
    public struct GamePurchaseProductQueryData
    {
        public global::SDK.Purchase.SkuType type;
        public List<string> list;
    }
}

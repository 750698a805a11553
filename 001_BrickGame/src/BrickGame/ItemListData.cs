/*
 * Serialized wrapper for the item list; the constructor starts it as an empty list.
 */
using System.Collections.Generic;


namespace BrickGame {
    public class ItemListData {

        public List<ItemData> itemList;

        public ItemListData() {

            itemList = new List<ItemData>();

        }
    }
}

/*
 * Maps each gun id to the list of part ids collected for it; GunDataTable saves it as JSON.
 */
using System.Collections.Generic;

namespace BrickGame {
    public class GunData {

        public Dictionary<int,List<int>> GunCollectedPartList = new Dictionary<int, List<int>>();

    }
}

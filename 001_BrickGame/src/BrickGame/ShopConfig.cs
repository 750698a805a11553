/*
 * Config row for a shop entry: item group id, bundle and buy types, coin cost, display switch,
 * reward animation, UI name, store product ids, purchase type, price and discount.
 */
namespace BrickGame
{
    public class ShopConfig
    {
        public int id;
        
        public int itemgroup_config_id;
        
        public int bundle_name;
        
        public int buy_type;
        
        public int buy_coin_amount;
        
        public bool shop_display;
        
        public int reward_ani_type;
        
        public string shop_ui;
        
        public string fake_product_id;
        
        public string google_product_id;
        
        public int purchase_type;
        public float price;
        public float discount;
    }
}

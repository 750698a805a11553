/*
 * Holds one store product's details as parsed from JSON, plus the callback message that carries a
 * list of them.
 */
using System.Collections.Generic;

namespace SDK.Purchase {
    
    public class EProductDetail {
        
        public string productType;
        public string productId;
        public string title;
        public string name;
        public string description;
        
        public string priceText;    
        
        public string priceCurrencyCode;
        public int priceAmountMicros;

        public virtual string GetPriceText() {
            return priceText;
        }
        
        /// <summary>
        /// Converts micros to units: 16000000 gives 16.0; the int field caps the price near
        /// 2147.48.
        /// </summary>
        public virtual float GetPrice() {
            float p = (float) priceAmountMicros;
            return p / 1000000;
        }
              
    }
    
    public class EProductDetailCallBackMsg {
        
        public int code;
        public string msg;
        public string type;
        public List<EProductDetail> list;
        
    }

    

}

using GLib;

namespace Game
{
    /// <summary>
    /// Request to store/purchaseStoreProduct: buys amount of the daily store entry storeId (Stores
    /// table) at price each. The reply's "resultCode" says how it went and "charge" is what the
    /// server took in all, in the entry's currency.
    /// </summary>
    public class PurchaseStoreProduct : WebMsg
    {
        /// <summary>
        /// "resultCode" values; 0 is the purchase made.
        /// </summary>
        public enum eResultCode
        {
            Purchase_Success = 0,
            Purchase_Failed = 1,            // not enough money
            Purchase_Discount_Timeout = 2,  // the discount has ended
        }

        public int storeId;
        public int amount;
        public int price;

        public eResultCode resultCode = eResultCode.Purchase_Failed;
        public int iCharge;

        public PurchaseStoreProduct()
            : base("store/purchaseStoreProduct")
        {
        }

        public override bool Serialize(GUtJsSerializer serializer)
        {
            if (serializer.WriteMode)
            {
                serializer.Serialize("storeId", ref storeId);
                serializer.Serialize("amount", ref amount);
                serializer.Serialize("price", ref price);
            }
            else
            {
                // A reply without "resultCode" counts as failed and charges nothing.
                resultCode = MsgHelper.ReadEnum(serializer, "resultCode", eResultCode.Purchase_Failed);
                iCharge = 0;
                serializer.Serialize("charge", ref iCharge);
            }

            return true;
        }
    }
}

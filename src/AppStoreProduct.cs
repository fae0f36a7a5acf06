using Game;

namespace AppStore
{
    /// <summary>
    /// One product of a store list from the game server: its id, the stones it gives, the server's
    /// price, the payment kind that sells it, its icon and sale state. LocalPrice starts at the
    /// server's price and takes the store's price when the store answers a price query.
    /// </summary>
    public class Product
    {
        private string m_ID;
        private int m_Num;
        private float m_Price;
        private PaymentKind m_Payment;
        private string m_Icon;
        private int m_SaleState;
        private float m_LocalPrice;
        private string m_PriceString;

        public Product(string id, int num, int price, PaymentKind payment, string icon, int saleState)
        {
            m_ID = id;
            m_Num = num;
            m_Price = price;
            m_Payment = payment;
            m_Icon = icon;
            m_SaleState = saleState;
            m_LocalPrice = price;
            m_PriceString = price.ToString();
        }

        public string ID
        {
            get { return m_ID; }
        }

        public int Num
        {
            get { return m_Num; }
        }

        public float Price
        {
            get { return m_Price; }
        }

        public PaymentKind Payment
        {
            get { return m_Payment; }
        }

        public string Icon
        {
            get { return m_Icon; }
        }

        public int SaleState
        {
            get { return m_SaleState; }
        }

        public float LocalPrice
        {
            get { return m_LocalPrice; }
            set { m_LocalPrice = value; }
        }

        /// <summary>
        /// The price as the store shows it, with its currency.
        /// </summary>
        public string PriceString
        {
            get { return m_PriceString; }
            set { m_PriceString = value; }
        }
    }
}

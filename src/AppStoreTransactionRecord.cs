using System;

namespace AppStore
{
    /// <summary>
    /// A purchase the store reported as paid that the game server has not verified yet.
    /// </summary>
    public class TransactionRecord
    {
        public Game.PaymentKind platform;
        public DateTime time;
        public Product product;
        public string data;
    }
}

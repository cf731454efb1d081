/*
 * Carries store, transaction ID and payload strings; the parameterless constructor sets all three
 * to empty strings, so none starts as null.
 */
using UnityEngine;

namespace IAP
{
    public class Receipt
    {
        public string Store;
        public string TransactionID;
        public string Payload;

        public Receipt()
        {
            this.Store = this.TransactionID = this.Payload = "";
        }

        public Receipt(string store, string transactionID, string payload)
        {
            this.Store = store;
            this.TransactionID = transactionID;
            this.Payload = payload;
        }
    }
}

/*
 * Holds the json and signature strings; the parameterless constructor sets both to empty strings
 * rather than null.
 */
using UnityEngine;

namespace IAP
{
    public class PayloadAndroid
    {
        public string json;
        public string signature;

        public PayloadAndroid()
        {
            this.json = this.signature = "";
        }

        public PayloadAndroid(string _json, string _signature)
        {
            this.json = _json;
            this.signature = _signature;
        }
    }
}

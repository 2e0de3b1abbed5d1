/*
 * Plain classes matching the layers of a store receipt in JSON, parsed with JsonUtility.
 * Purchase.FromJson reads the outer receipt and then parses its Payload string as PayloadData.
 * PayloadData.FromJson in turn parses its json string into JsonData.
 */
using UnityEngine;
using static System.Collections.Generic.Dictionary<string, string>;

namespace com.FenteRel.KingOfSteering2
{
    public class JsonData
    {
        public string orderId;
        public string packageName;
        public string productId;
        public long purchaseTime;
        public int purchaseState;
        public string purchaseToken;
    }

    public class PayloadData
    {
        public JsonData JsonData;
        public string signature;
        public string json;

        public static PayloadData FromJson(string json)
        {
            PayloadData receiptJsonData = JsonUtility.FromJson<PayloadData>(json);
            // The json field holds JSON as text, so it needs this second parse to fill JsonData.
            receiptJsonData.JsonData = JsonUtility.FromJson<JsonData>(receiptJsonData.json);
            return receiptJsonData;
        }
    }

    public class Purchase
    {
        public PayloadData PayloadData;
        public string Store;
        public string TransactionID;
        public string Payload;

        public static Purchase FromJson(string json)
        {
            Purchase purcahse = JsonUtility.FromJson<Purchase>(json);
            // Payload is a string containing JSON, so the nested data is only available after this
            // extra parse.
            purcahse.PayloadData = PayloadData.FromJson(purcahse.Payload);
            return purcahse;
        }
    }
}

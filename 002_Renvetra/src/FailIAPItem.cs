using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Renvetra.Framework.Purchasing.Item;

/// <summary>
/// A failed purchase whose report to the server is still to be sent. Kept as JSON in local
/// storage, so Item is written and read through ItemConverter.
/// </summary>
public class FailIAPItem
{
    [JsonConverter(typeof(ItemConverter))]
    public PurchasingItem Item;
    public string FailureReason;
    public string PlayerId;

    /// <summary>
    /// PurchasingItem has no parameterless constructor and private setters, so it is read back
    /// through its constructor and setters from the form it is written in.
    /// </summary>
    private class ItemConverter : JsonConverter<PurchasingItem>
    {
        public override void WriteJson(JsonWriter writer, PurchasingItem value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value == null ? null : JObject.FromObject(value));
        }

        public override PurchasingItem ReadJson(JsonReader reader, Type objectType, PurchasingItem existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            JToken token = JToken.Load(reader);
            if (token.Type == JTokenType.Null)
            {
                return null;
            }

            var definition = token["Definition"];
            var item = new PurchasingItem((string)definition["IapID"], definition["Type"].ToObject<PurchasingItemType>());
            if (token["Metadata"] is JObject metadataToken)
            {
                var m = metadataToken.ToObject<PurchasingItemMetadata>();
                // Only the five-value form marks the item available, as the store had it.
                if ((bool?)token["IsAvailable"] == true)
                {
                    item.SetMetadata(m.Title, m.Description, m.Currency, m.PriceString, m.PriceValue);
                }
                else
                {
                    item.SetMetadata(m);
                }
            }
            if (token["Transaction"] is JObject transaction)
            {
                item.SetTransaction((string)transaction["TransactionID"], (string)transaction["Receipt"]);
            }
            return item;
        }
    }
}

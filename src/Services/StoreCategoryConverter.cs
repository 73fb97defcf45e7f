/*
 * Newtonsoft.Json converter that reads StoreCategory from lowercase JSON strings. CanWrite is
 * false, so output uses the serializer's default handling.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Alsanor.Adv5.Services
{
  public class StoreCategoryConverter : JsonConverter
  {
    public override bool CanWrite
    {
      get { return false; }
    }

    public override bool CanConvert(Type objectType)
    {
      return objectType == typeof (StoreCategory);
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
      JToken jsonToken = JToken.Load(reader);
      // Matching is exact and case-sensitive. "coins" gives Coins, while "Coins", an unknown
      // string or a JSON null (read as a null string) all give None.
      var value = jsonToken.Value<string>();
      switch (value)
      {
        case "diamonds":
          return StoreCategory.Diamonds;
        case "coins":
          return StoreCategory.Coins;
        case "sales":
          return StoreCategory.Sales;
        case "starbox":
          return StoreCategory.Starbox;
        default:
          return StoreCategory.None;
      }
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
      // Not reached, since CanWrite is false and the serializer does not call this converter for
      // writing.
      throw new NotImplementedException("Unnecessary because CanRead is false. The type will skip the converter.");
    }
  }
}

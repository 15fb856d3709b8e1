// Stand-in for the sign-in and ranking service's SDK bridges: there is no server here, so the
// player is never signed in, the board is a line of output and every score send fails. The
// answer comes back the way the SDK answers, as a JSON message to the named object.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Kayac.Lobi.SDK
{
    public static class LobiCoreBridge
    {
        public static bool IsSignedIn() { return false; }
    }

    public static class LobiRankingBridge
    {
        public static void PresentRanking() { Engine.Out.WriteLine("ranking board: opened"); }
    }

    public static class LobiRankingAPIBridge
    {
        public static void SendRanking(string gameObjectName, string callbackMethodName, string rankingId, long score)
        {
            Engine.Out.WriteLine("ranking: send " + score + " to " + rankingId);
            var answer = new Dictionary<string, object> { { "status_code", 1 }, { "error", "no ranking server" } };
            GameObject target = GameObject.Find(gameObjectName);
            if (target != null) target.SendMessage(callbackMethodName, JsonSerializer.Serialize(answer));
        }
    }
}

namespace LobiMiniJSON
{
    // Reads JSON into dictionaries, lists, strings, longs, doubles, booleans and nulls.
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json)) return Convert(doc.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static object Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = Convert(p.Value);
                    return dict;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray()) list.Add(Convert(item));
                    return list;
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }
}

// Stands in for the GameAnalytics SDK: resource events are kept in GameAnalytics.ResourceEvents, nothing is sent.
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
    public enum GAResourceFlowType { Source, Sink }

    public record GAResourceEvent(GAResourceFlowType Flow, string Currency, float Amount, string ItemType, string ItemId);

    public static class GameAnalytics
    {
        public static List<GAResourceEvent> ResourceEvents = new List<GAResourceEvent>();

        public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            ResourceEvents.Add(new GAResourceEvent(flowType, currency, amount, itemType, itemId));
        }
    }
}

using System.ComponentModel;

namespace PrinoZa.Shared.Models.FieldGases
{
    /// <summary>
    /// Values 0 to 2 are requests, 3 to 5 are with purchasing, and 6 to 8 are received or returned;
    /// 9 to 12 follow a request through the gas grids.
    /// The numbers may be stored, so keep them.
    /// </summary>
    public enum GasRequestStatuses
    {
        [Description("Requesting New")]
        RequestingNew = 0,
        [Description("Requesting Exchange")]
        RequestingExchange = 1,
        [Description("Requesting Return")]
        RequestingReturn = 2,
        [Description("With Purchasing New")]
        WithPurchasingNew = 3,
        [Description("With Purchasing Exchange")]
        WithPurchasingExchange = 4,
        [Description("With Purchasing Return")]
        WithPurchasingReturn = 5,
        [Description("Received New")]
        ReceivedNew = 6,
        [Description("Received Exchange")]
        ReceivedExchange = 7,
        [Description("Returned")]
        Returned = 8,
        [Description("New")]
        New = 9,
        [Description("Ordered")]
        Ordered = 10,
        [Description("Partially Received")]
        PartiallyReceived = 11,
        [Description("Received")]
        Received = 12
    }
}

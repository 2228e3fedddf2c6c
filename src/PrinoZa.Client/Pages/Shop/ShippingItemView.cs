/*
 * Blazor component that shows the shipping and receiving details of one packing-list item. On
 * initialization it loads shipping records by the item's QASLINK and receiving logs by its QASHID,
 * and skips either request when its key is null. The header grid shows the first shipping record
 * returned. Below it, one block per record, ordered by IDSHIP, shows its OSD date, optional ship
 * area and a To Ship / Shipped / Remaining table. A receiving table follows when any logs exist.
 * The inline style block is always emitted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using PrinoZa.Client.Utils;
using PrinoZa.Shared.Models.Shipping;
using Telerik.Blazor.Components;

namespace PrinoZa.Client.Pages.Shop
{
    public class ShippingItemView : ComponentBase
    {
        [Inject] private HttpSafe Http { get; set; }

        /// <summary>
        /// Item may be null; both loads are then skipped, and only the style block renders.
        /// </summary>
        [Parameter] public PackingListItem Item { get; set; }
        /// <summary>
        /// Stays null when the item has no QASLINK; rendering reaches it only through the ViewItem
        /// check.
        /// </summary>
        public List<ShippingItem> ShippingItems { get; set; }
        public ShippingItem ViewItem { get; set; }

        public List<QualityShippingTableReceived> ReceivingLogs { get; set; }

        private bool NotFoundVisible = false;

        protected override async Task OnInitializedAsync()
        {
            if (Item?.QASLINK != null)
            {
                ShippingItems = await Http.GetJsonAsync<List<ShippingItem>>($"/api/FieldReceivingShop/GetShippingItems/{Item.QASLINK}");
                // The header uses the first record in the order the API returned it, not the
                // IDSHIP order used below; an empty result leaves ViewItem null and hides the
                // whole shipping section.
                ViewItem = ShippingItems.FirstOrDefault();
            }
            // This request starts only after the shipping request has finished; the two are not
            // run in parallel.
            if (Item?.QASHID != null)
            {
                ReceivingLogs = await Http.GetJsonAsync<List<QualityShippingTableReceived>>($"/api/FieldReceivingShop/GetReceivingLogs/{Item.QASHID}");
            }
        }

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // Guards both the header grid and the per-record tables, since they read
            // ShippingItems, which is set whenever ViewItem is.
            if (ViewItem != null)
            {
                __builder.OpenElement(0, "div");
                __builder.AddAttribute(1, "class", "g-shippeditemview-grid");
                __builder.AddMarkupContent(2, "<div>Job:</div>");
                __builder.OpenElement(3, "div");
                __builder.AddContent(4, ViewItem.JobNumber);
                __builder.CloseElement();
                __builder.AddMarkupContent(5, "\r\n    ");
                __builder.AddMarkupContent(6, "<div>Job Title:</div>");
                __builder.OpenElement(7, "div");
                __builder.AddContent(8, ViewItem.JobTitle);
                __builder.CloseElement();
                __builder.AddMarkupContent(9, "\r\n    ");
                __builder.AddMarkupContent(10, "<div>Description:</div>");
                __builder.OpenElement(11, "div");
                __builder.AddContent(12, ViewItem.Description);
                __builder.CloseElement();
                __builder.AddMarkupContent(13, "\r\n    ");
                __builder.AddMarkupContent(14, "<div>BOM:</div>");
                __builder.OpenElement(15, "div");
                __builder.AddContent(16, ViewItem.BOM);
                __builder.CloseElement();
                __builder.AddMarkupContent(17, "    \r\n    ");
                __builder.AddMarkupContent(18, "<div>BOM Type:</div>");
                __builder.OpenElement(19, "div");
                __builder.AddContent(20, ViewItem.BOMTYPE);
                __builder.CloseElement();
                __builder.AddMarkupContent(21, "\r\n    ");
                __builder.AddMarkupContent(22, "<div>MKno:</div>");
                __builder.OpenElement(23, "div");
                __builder.AddContent(24, ViewItem.MKno);
                __builder.CloseElement();
                __builder.AddMarkupContent(25, "\r\n    ");
                __builder.AddMarkupContent(26, "<div>Unit:</div>");
                __builder.OpenElement(27, "div");
                __builder.AddContent(28, ViewItem.BOMUNIT);
                __builder.CloseElement();
                __builder.CloseElement();

                // Sorting happens at render time on a new sequence, so ShippingItems itself keeps
                // the API order.
                foreach (var shipping in ShippingItems.OrderBy(item => item.IDSHIP))
                {
                    __builder.AddMarkupContent(29, "<div style=\"margin-top: 10px\"></div>\r\n        ");
                    __builder.OpenElement(30, "div");
                    __builder.AddContent(31, "OSD: ");
                    // OSD is nullable; a null date leaves only the "OSD: " label.
                    __builder.AddContent(32, shipping.OSD?.ToShortDateString());
                    __builder.CloseElement();
                    // The ship area line is omitted entirely when the value is null or empty.
                    if (!string.IsNullOrEmpty(shipping.ShipArea))
                    {
                        __builder.OpenElement(33, "div");
                        __builder.AddContent(34, "Ship Area: ");
                        __builder.AddContent(35, shipping.ShipArea);
                        __builder.CloseElement();
                    }
                    __builder.OpenElement(36, "table");
                    __builder.AddAttribute(37, "border", "1");
                    __builder.AddAttribute(38, "class", "g-shipping-grid");
                    __builder.AddMarkupContent(39, "<tr><td>To Ship</td>\r\n                <td>Shipped</td>\r\n                <td>Remaining</td></tr>\r\n            ");
                    __builder.OpenElement(40, "tr");
                    __builder.OpenElement(41, "td");
                    __builder.AddContent(42, shipping.SHIPLQTY);
                    __builder.CloseElement();
                    __builder.OpenElement(43, "td");
                    __builder.AddContent(44, shipping.SHIPLSHIPPED);
                    __builder.CloseElement();
                    __builder.OpenElement(45, "td");
                    // The "Remaining" column shows AvailToShip as the model provides it; nothing
                    // is computed here.
                    __builder.AddContent(46, shipping.AvailToShip);
                    __builder.CloseElement();
                    __builder.CloseElement();
                    __builder.CloseElement();
                }
                __builder.AddMarkupContent(47, "<div style=\"margin-top: 10px\"></div>");
            }
            // A null list makes the lifted comparison false, so both null and empty logs skip the
            // receiving table.
            if (ReceivingLogs?.Count > 0)
            {
                __builder.AddMarkupContent(48, "<div>Receiving Information</div>\r\n    ");
                __builder.OpenElement(49, "table");
                __builder.AddAttribute(50, "border", "1");
                __builder.AddAttribute(51, "class", "g-shipping-grid");
                __builder.AddMarkupContent(52, "<tr><td>Date</td>\r\n            <td>Changed By</td>\r\n            <td>Operation</td></tr>");
                foreach (var log in ReceivingLogs)
                {
                    __builder.OpenElement(53, "tr");
                    __builder.OpenElement(54, "td");
                    // "g" is the short date plus short time pattern of the current culture.
                    __builder.AddContent(55, log.ReceivedDate.ToString("g"));
                    __builder.CloseElement();
                    __builder.AddMarkupContent(56, "\r\n                ");
                    __builder.OpenElement(57, "td");
                    __builder.AddContent(58, log.ReceivedBy);
                    __builder.CloseElement();
                    __builder.AddMarkupContent(59, "\r\n                ");
                    __builder.OpenElement(60, "td");
                    // The boolean status is shown as a word; false reads "Unreceived".
                    __builder.AddContent(61, log.ReceivedStatus ? "Received" : "Unreceived");
                    __builder.CloseElement();
                    __builder.CloseElement();
                }
                __builder.CloseElement();
            }
            // The grid has two columns, so odd children (2n+1) are the labels and are
            // right-aligned next to their values.
            __builder.AddMarkupContent(62, "<style>\r\n    .g-shippeditemview-grid {\r\n        display: grid;\r\n        grid-template-columns: 1fr 2fr;\r\n        column-gap: 15px;\r\n        row-gap: 10px;\r\n    }\r\n\r\n    .g-shippeditemview-grid div:nth-child(2n+1) {\r\n        text-align: right;\r\n    }\r\n\r\n    .g-shipping-grid td {\r\n        padding: 0px 5px 0px 5px;\r\n    }\r\n\r\n</style>");
        }
    }
}

/*
 * Renders the authenticated Safety Data Sheets page by building the Blazor render tree by hand
 * instead of from Razor markup. The page has a style block, six Telerik media queries, a card with
 * the partner link and account details, and a card with app-store download buttons. Each media
 * query reports through a callback that sets one of the size flags. The next render reads those
 * flags to choose between the phone and desktop layouts. Two helpers each use a fixed block of
 * sequence numbers, so the caller has to leave gaps between calls.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Telerik.Blazor.Components.Form;
using System.Security.Claims;
using System.Net.Http.Json;
using static System.Net.WebRequestMethods;
using System.Text.Json;
using Telerik.Blazor.Components;
using BlazorInputFile;
using Blazored.LocalStorage;
using Microsoft.JSInterop;
using PrinoZa.Client.Utils;

namespace PrinoZa.Client.Pages
{
    /// <summary>
    /// Only authenticated users may open this page, which is reachable at the /SafetyDataSheet
    /// route.
    /// </summary>
    [Authorize]
    [Route("/SafetyDataSheet")]
    public class SafetyDataSheet : ComponentBase
    {
        /// <summary>
        /// Raw CSS is emitted as markup at the start of every render. The width breakpoints for
        /// tbDownload are listed from widest to narrowest, so the narrowest matching rule wins
        /// because it comes last. At 700px, for example, the 2500, 1280, 1025 and 900 rules all
        /// match, and the 900 rule sets the width to 25%.
        /// </summary>
        private const string PageStyles =
            "<style>\r\n    .window-row {\r\n        margin-bottom: 18px\r\n    }\r\n\r\n" +
            "    .window-text {\r\n        float: right;\r\n        vertical-align: middle\r\n    }\r\n\r\n" +
            "    .menu-button {\r\n        float: right;\r\n        vertical-align: middle;\r\n    }\r\n\r\n" +
            "    .menu-window {\r\n        right: 0;\r\n        transform: none;\r\n    }\r\n\r\n" +
            "    .g-switch-header {\r\n        padding-right: 5px;\r\n    }\r\n\r\n" +
            "    .tsViewSelected {\r\n        margin: 0 1vw;\r\n        width: 7em;\r\n    }\r\n\r\n" +
            "    .k-switch-on .k-switch-container {\r\n        background-color: #008000;\r\n    }\r\n\r\n" +
            "    .tbSDS{\r\n        border-radius:5px;\r\n        padding:0;width:60%;\r\n    }\r\n\r\n" +
            "    .tbDownload{\r\n        border-radius:5px;\r\n        width:25vw;\r\n        background:none;\r\n        border:none;\r\n    }\r\n\r\n" +
            "    .accountpass {\r\n        width: 50%;\r\n    }\r\n\r\n" +
            "    .binderworkicon {\r\nwidth: 100%;\r\npadding-left:10px;\r\n    }\r\n\r\n" +
            "    @media screen and (max-width:2500px) {\r\n        .tbDownload {\r\n            width: 15%;\r\n        }\r\n\r\n    }\r\n\r\n" +
            "    @media screen and (max-width:1280px) {\r\n        .tbDownload {\r\n            width: 20%;\r\n        }\r\n\r\n    }\r\n\r\n" +
            "    @media screen and ( max-width: 1025px) {\r\n        .tbDownload {\r\n            width: 20%;\r\n        }\r\n\r\n    }\r\n\r\n" +
            "    @media screen and ( max-width: 900px) {\r\n        .tbDownload {\r\n            width: 25%;\r\n        }\r\n\r\n    }\r\n\r\n" +
            "    @media screen and ( max-width: 600px) {\r\n        .tbDownload {\r\n            width: 40%;\r\n        }\r\n" +
            "        .accountpass {\r\n            width: auto;\r\n        }\r\n" +
            "        .binderworkicon {\r\n            display: block;\r\n            width: 100%;\r\n        }\r\n    }\r\n\r\n" +
            "    @media screen and ( max-width: 500px) {\r\n        .tbDownload {\r\n            width: 49%;\r\n        }\r\n" +
            "        .accountpass {\r\n            width: auto;\r\n        }\r\n" +
            "        .binderworkicon {\r\n            display: block;\r\n            width: 100%;\r\n        }\r\n    }\r\n\r\n</style>\r\n\r\n";

        /// <summary>
        /// The partner logo link opens in a new tab and is later placed inside a TelerikButton.
        /// </summary>
        private const string BinderWorksLink =
            "<a style=\"width:100%;border-radius:5px;\" href=\"https://www.sdsbinderworks.com/account/company-inventory/\" target=\"_blank\">" +
            "<img style=\"width:100%;border-radius:5px;\" src=\"/images/BinderWorks.jpg\"></a>";

        /// <summary>
        /// Each flag holds the latest result of its media query. All are false until the first
        /// OnChange arrives, so the first render always uses the desktop branch.
        /// </summary>
        private bool sizeSmallPhone { get; set; }
        private bool sizePhone { get; set; }
        private bool sizeLargePhone { get; set; }
        private bool sizeTablet { get; set; }
        private bool sizePC { get; set; }
        private bool sizeLargePC { get; set; }

        [Inject]
        private ISyncLocalStorageService localStorage { get; set; }

        [Inject]
        private IJSRuntime JsRuntime { get; set; }

        [Inject]
        private NavigationManager nav { get; set; }

        [Inject]
        private HttpSafe Http { get; set; }

        /// <summary>
        /// Sequence numbers are constants written out per call site, so Blazor's diff can match
        /// frames between renders. Changing the shape of the tree means keeping every number unique
        /// and in order.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, PageStyles);

            // Each AddMediaQuery call uses sequence, sequence+1 and sequence+2. A query at 1
            // therefore takes 1 to 3, and the separator after it starts at 4.
            AddMediaQuery(builder, 1, "(max-width: 500px)", changed => sizeSmallPhone = changed);
            builder.AddMarkupContent(4, "\r\n");
            AddMediaQuery(builder, 5, "(max-width: 600px)", changed => sizePhone = changed);
            builder.AddMarkupContent(8, "\r\n");
            AddMediaQuery(builder, 9, "(max-width: 900px)", changed => sizeLargePhone = changed);
            builder.AddMarkupContent(12, "\r\n");
            AddMediaQuery(builder, 13, "(min-width: 1025px)", changed => sizeTablet = changed);
            builder.AddMarkupContent(16, "\r\n");
            AddMediaQuery(builder, 17, "(min-width: 1280px)", changed => sizePC = changed);
            builder.AddMarkupContent(20, "\r\n");
            AddMediaQuery(builder, 21, "(min-width: 2500px)", changed => sizeLargePC = changed);
            builder.AddMarkupContent(24, "\r\n\r\n");

            // A match on either of the two narrowest queries selects the phone layout. A 550px
            // screen matches only the 600px query, and that is still enough.
            bool isPhone = sizePhone || sizeSmallPhone;

            builder.OpenElement(25, "div");
            builder.AddMarkupContent(26, "<div class=\"g-header\"><span class=\"SELREBEX\" style=\"font-size:x-large; margin-left:1em;\">Safety Data Sheets</span></div>\r\n    ");
            builder.OpenElement(27, "div");

            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "style", "background-color:white;margin:5px;");
            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "style", "margin:5px;");
            builder.AddMarkupContent(32, "<div style=\"padding:10px 0 0 10px;font-size:small;\">SELREBEX has partnered with BinderWorks for Safety Data Sheet information. Please tap the logo to be taken to their website. To add product or have questions, please reach out the Safety Department in the home office.</div>\r\n                ");
            builder.OpenElement(33, "div");
            builder.AddAttribute(34, "class", "binderworkicon");
            builder.AddAttribute(35, "style");

            // The two branches use different sequence ranges (36 to 41 and 42 to 47). When the
            // layout switches, Blazor replaces the frames instead of patching them in place.
            if (isPhone)
            {
                builder.OpenElement(36, "div");
                builder.AddAttribute(37, "style");
                // AddLinkButton takes four sequence numbers, here 38 to 41, which is why the other
                // branch starts at 42.
                AddLinkButton(builder, 38, "tbSDS", BinderWorksLink);
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(42, "div");
                builder.AddAttribute(43, "style", "width:500px;");
                AddLinkButton(builder, 44, "tbSDS", BinderWorksLink);
                builder.CloseElement();
            }

            // The phone layout places the account details in the accountpass block, which is half
            // width on wider screens and auto width below 600px. The desktop layout shows them in
            // extra-large text.
            if (isPhone)
            {
                builder.AddMarkupContent(48, "<div class=\"accountpass\"><span>\r\n                                Account Name: <b>ACCOUNT_NAME_PLACEHOLDER</b></span>\r\n                            <br>\r\n                            <span style>\r\n                                Password: <b>PASSWORD_PLACEHOLDER</b></span></div>");
            }
            else
            {
                builder.AddMarkupContent(49, "<div style=\"font-size:x-large;\">\r\n                            Account Name: <b>ACCOUNT_NAME_PLACEHOLDER</b>\r\n                            <br>\r\n                            Password: <b>PASSWORD_PLACEHOLDER</b></div>");
            }

            // These close, in order, the binderworkicon div opened at 33, the inner margin div at
            // 30 and the white card at 28.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(50, "\r\n        ");

            builder.OpenElement(51, "div");
            builder.AddAttribute(52, "style", "background-color:white;margin:5px;");
            builder.AddMarkupContent(53, "<div style=\"padding:10px 0 0 10px;margin-left:5px; font-size:medium;\">For mobile devices, please download the app!</div>\r\n            ");
            builder.OpenElement(54, "div");

            builder.OpenElement(55, "span");
            // The two download buttons use sequences 56 to 59 and 62 to 65, matching the
            // four-number block of AddLinkButton.
            AddLinkButton(builder, 56, "tbDownload", "<a href=\" https://apps.apple.com/us/app/sds-binderworks-mobile-phone/id859277386\"><img style=\"width:80%;\" src=\"/images/apple.png\"></a>");
            builder.CloseElement();
            builder.AddMarkupContent(60, "\r\n                ");
            builder.OpenElement(61, "span");
            AddLinkButton(builder, 62, "tbDownload", "<a href=\"https://play.google.com/store/apps/details?id=com.trilixgroup.android.sdsbinderworks\"><img style=\"width:100%;\" src=\"/images/Andriod.png\"></a>");
            builder.CloseElement();

            // These close the button row opened at 54 and the download card opened at 51.
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(66, "\r\n        <br>");

            // Closes the inner container from 27 and then the page root from 25.
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// The callback is built with this component as its receiver, so after the flag setter runs
        /// the component re-renders and picks up the new layout. A media query crossing its
        /// breakpoint therefore redraws the page without any explicit StateHasChanged call.
        /// </summary>
        private void AddMediaQuery(RenderTreeBuilder builder, int sequence, string media, Action<bool> onChange)
        {
            builder.OpenComponent<TelerikMediaQuery>(sequence);
            builder.AddAttribute(sequence + 1, "Media", media);
            builder.AddAttribute(sequence + 2, "OnChange", EventCallback.Factory.Create<bool>(this, onChange));
            builder.CloseComponent();
        }

        /// <summary>
        /// The link markup goes in as the button's ChildContent fragment at sequence+3, so a call
        /// reserves four numbers from sequence upward. The fragment captures linkMarkup and
        /// sequence and renders them each time the button renders its content.
        /// </summary>
        private static void AddLinkButton(RenderTreeBuilder builder, int sequence, string cssClass, string linkMarkup)
        {
            builder.OpenComponent<TelerikButton>(sequence);
            builder.AddAttribute(sequence + 1, "Class", cssClass);
            builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(sequence + 3, linkMarkup)));
            builder.CloseComponent();
        }
    }
}

/*
 * Blazor component that lists the packing documents for the pack shown by its cascading parent. On
 * initialization it fetches the file names for the parent's job and pack numbers and sorts them.
 * It then maps each name to a SharePointDocument through ShippingDocuments and marks itself
 * loaded. The render tree stays empty until loading finishes. After that it shows either a "No
 * Documents" note, or an "Open Folder" link followed by one link per document.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Web;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using PrinoZa.Client.Events;
using PrinoZa.Client.Extensions;
using PrinoZa.Client.Pages.Components;
using PrinoZa.Client.Pages.Components.Forms;
using PrinoZa.Client.Utils;
using PrinoZa.Shared.Models;
using PrinoZa.Shared.Models.Shipping;
using PrinoZa.Shared.Utils;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Grid.Models;
using TG = Telerik.Blazor.Components.Grid;

namespace PrinoZa.Client.Pages.Shop
{
    public class PackingList_Nested_Documents : ComponentBase
    {
        [Inject] private HttpSafe Http { get; set; }

        [CascadingParameter] public PackingLists_Nested Parent { get; set; }
        [CascadingParameter] public Telerik.Blazor.DialogFactory Dialogs { get; set; }

        /// <summary>
        /// JobNumber and PackNo are read through Parent on every access, so Parent must be cascaded
        /// before OnInitializedAsync calls Reload.
        /// </summary>
        public int JobNumber => Parent.PackingInfo.PACKJOBNO;
        public string PackNo => Parent.PackingInfo.PACKNO;

        IEnumerable<string> files = new List<string>();
        List<SharePointDocument> Documents = new List<SharePointDocument>();

        private bool isLoaded = false;

        protected override async Task OnInitializedAsync()
        {
	        await Reload();
		}

        private async Task Reload()
        {
            // The loader handle lives until Reload returns and is disposed then, including when
            // the request throws.
            using var loader = Parent.Parent.ShowLoader(true);

            var filesResponse = await Http.GetJsonAsync<List<string>>($"api/SharePointFileService/GetPackingDocuments/{JobNumber}/{PackNo}");

            // Sorted by file name so the links appear alphabetically; the deferred query is
            // enumerated when Documents is filled on the next lines.
            files = filesResponse.OrderBy(f => f);
            // Cleared before AddRange so that calling Reload again replaces the list instead of
            // appending duplicates.
            Documents.Clear();
            Documents.AddRange(files.Select(file => ShippingDocuments.GetSharePointDocument(JobNumber, PackNo, file)));

            // Set only after Documents is filled; if the request throws, isLoaded stays false and
            // the component keeps rendering nothing.
            isLoaded = true;

        }

		protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
		{
            if (isLoaded)
            {
				__builder.OpenElement(0, "div");
				__builder.AddAttribute(1, "style", "display: flex; flex-direction: column; min-width: 120px; margin-bottom: 15px");
				// With no documents only the italic note is shown; otherwise the header holds the
				// folder link and the list block below is rendered.
				if (Documents.Count == 0)
				{
					__builder.AddMarkupContent(2, "<div style=\"margin-top: 20px; font-style: italic\">No Documents</div>");
				}
				else
				{
					__builder.OpenElement(3, "a");
					__builder.AddAttribute(4, "href", ShippingDocuments.GetPackingFolderUrl(JobNumber, PackNo));
					__builder.AddAttribute(5, "target", "_blank");
					__builder.AddAttribute(6, "class", "g-clickable");
					__builder.AddContent(7, "Open Folder");
					__builder.CloseElement();
				}
				__builder.CloseElement();


				if (Documents.Count > 0)
				{
					__builder.OpenElement(8, "div");
					__builder.AddAttribute(9, "style", "display: flex; flex-direction: column; row-gap: 20px; padding: 10px; border: 1px solid lightgrey");

					foreach (var d in Documents)
					{
						__builder.OpenElement(10, "div");
						__builder.AddAttribute(11, "style", "display:flex;align-items:center; flex-wrap: wrap; row-gap: 7px");

						__builder.OpenElement(12, "a");
						__builder.AddAttribute(13, "href", d.Url);
						__builder.AddAttribute(14, "class", "g-clickable");
						__builder.AddAttribute(15, "style", "width: 350px");
						// OpenNew decides whether the link opens a new tab; an empty target opens
						// the document in the current tab.
						__builder.AddAttribute(16, "target", d.OpenNew ? "_blank" : "");
						__builder.AddContent(17, d.File);
						__builder.CloseElement();
						__builder.CloseElement();
					}
					__builder.CloseElement();
				}
			}
		}
    }
}

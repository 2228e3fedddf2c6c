/*
 * Blazor component that shows the photos for the pack selected in its cascading parent, in two
 * phases. First it fetches the photo file names, marks itself loaded, hides the parent's loader
 * and renders one placeholder per photo with its link URL. Then it requests a thumbnail for each
 * photo, at most five at a time. It stores each result on its SharePointImage and re-renders as
 * each one arrives. A photo shows a Telerik loader until its Content is set, and then an image
 * element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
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
    public class PackingList_Nested_Photos : ComponentBase
    {
        [Inject] private HttpSafe Http { get; set; }

        [CascadingParameter] public PackingLists_Nested Parent { get; set; }
        [CascadingParameter] public Telerik.Blazor.DialogFactory Dialogs { get; set; }

        public int JobNumber => Parent.PackingInfo.PACKJOBNO;
        public string PackNo => Parent.PackingInfo.PACKNO;

        /// <summary>
        /// Kept in the order the API returns; unlike the documents list, the names are not sorted.
        /// </summary>
        IEnumerable<string> files = new List<string>();
        List<SharePointImage> Images = new List<SharePointImage>();

        private bool isLoaded = false;
        protected override async Task OnInitializedAsync()
        {
            await Reload();
        }

        private async Task Reload()
        {
            // The loader handle is disposed when Reload ends, but it is also hidden explicitly
            // below.
            using var loader = Parent.Parent.ShowLoader(true);

            files = await Http.GetJsonAsync<List<string>>($"api/SharePointFileService/GetPackingPhotos/{JobNumber}/{PackNo}");
            isLoaded = true;
            // Hidden once the names arrive, so the page loader does not stay up while thumbnails
            // load one by one.
            loader.Hide();

            // Cleared first so that a second Reload does not duplicate the tiles.
            Images.Clear();
            Images.AddRange(files.Select(file => new SharePointImage() { File = file, Url = ShippingPhotos.GetPhotoUrl(JobNumber, PackNo, file) }));
            // Renders every tile with its loader before any thumbnail request starts.
            StateHasChanged();

            // Awaited, so at most five thumbnails are requested at once and a failed request
            // reaches this method's caller.
            await Parallel.ForEachAsync(Images, new ParallelOptions() { MaxDegreeOfParallelism = 5}, async (image, cancellationToken) =>
            {

                var path = ShippingPhotos.GetPhotoPath(JobNumber, PackNo, image.File);
                // The returned string is used as the img src without change, so it must already be
                // a usable image source.
                image.Content = await Http.PostJsonAsyncString<string>("api/SharePointFileService/GetBase64Image", path);
                // The callback can run away from the renderer's context, so StateHasChanged is
                // marshalled through InvokeAsync; each finished thumbnail triggers its own render.
                await InvokeAsync(StateHasChanged);
            });
        }

        /// <summary>
        /// One tile. Content stays null until its thumbnail request completes, and that null is
        /// what makes the render tree show a loader.
        /// </summary>
        private class SharePointImage
        {
            public string File { get; set; }
            public string Url { get; set; }
            public string Content { get; set; }
        }

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
		{
			__builder.OpenElement(0, "div");
			__builder.AddAttribute(1, "style", "display: flex; justify-content: space-between; max-width: 600px; flex-wrap: wrap; row-gap: 20px; align-items: center");
			if (isLoaded)
			{
				// The folder link appears only when at least one photo name came back; otherwise
				// "No Photos" is shown.
				if (files.Count() > 0)
				{
					__builder.OpenElement(2, "a");
					__builder.AddAttribute(3, "href", ShippingPhotos.GetPackingFolderUrl(JobNumber, PackNo));
					__builder.AddAttribute(4, "target", "_blank");
					__builder.AddAttribute(5, "class", "g-clickable");
					__builder.AddContent(6, "Open Folder");
					__builder.CloseElement();
				}
				else
				{
					__builder.AddMarkupContent(7, "<i>No Photos</i>");
				}
			}
			__builder.CloseElement();
			__builder.AddMarkupContent(8, "\r\n");
			__builder.OpenElement(9, "div");
			__builder.AddAttribute(10, "class", "g-imagelist");

			// Runs even before loading finishes; Images is empty then, so only the empty list
			// container is emitted.
			foreach (var i in Images)
			{
				__builder.OpenElement(11, "div");
				__builder.AddAttribute(12, "class", "g-image");
				__builder.OpenElement(13, "a");
				__builder.AddAttribute(14, "href", i.Url);
				__builder.AddAttribute(15, "target", "_blank");
				// A null Content means the thumbnail is still pending, so a loader the size of the
				// thumbnail (150×200) holds its place.
				if (i.Content == null)
				{
					__builder.OpenComponent<Telerik.Blazor.Components.TelerikLoader>(16);
					__builder.AddAttribute(17, "Class", "g-size150x200");
					__builder.CloseComponent();
				}
				else
				{
					__builder.OpenElement(18, "img");
					__builder.AddAttribute(19, "height", "150");
					__builder.AddAttribute(20, "width", "200");
					__builder.AddAttribute(21, "src", i.Content);
					__builder.CloseElement();
				}
				__builder.CloseElement();
				__builder.CloseElement();
			}
			__builder.CloseElement();
		}
	}
}

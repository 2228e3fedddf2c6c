/*
 * Tests the local-storage wrappers against an in-memory store and tests the Loader guard on a bare
 * component. Each wrapper is read back through a second instance on the same key, which shows that
 * writes reach storage at once.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using PrinoZa.Client.Utils;
using PrinoZa.Tests.Support;

namespace PrinoZa.Tests.Client;

public class LocalStorageWrapperTests
{
    private readonly MemoryLocalStorage storage = new();

    [Fact]
    public void LocalData_gives_a_new_value_until_one_is_set_and_after_it_is_cleared()
    {
        var data = new LocalData<List<int>>("numbers", storage);
        Assert.Empty(data.Get());

        data.Set([1, 2]);
        // A fresh instance on the same key reads what the first one wrote.
        Assert.Equal([1, 2], new LocalData<List<int>>("numbers", storage).Get());

        data.Clear();
        Assert.Empty(data.Get());
    }

    [Fact]
    public void LocalDataDictionary_stores_each_change_and_reports_removals()
    {
        var dict = new LocalDataDictionary<string, int>("counts", storage);
        Assert.True(dict.IsEmpty);

        dict["a"] = 1;
        dict["b"] = 2;
        Assert.Equal(2, new LocalDataDictionary<string, int>("counts", storage)["b"]);

        Assert.True(dict.Remove("a"));
        // Removing a key that is already gone answers false rather than throwing.
        Assert.False(dict.Remove("a"));
        Assert.False(dict.IsEmpty);
        Assert.Throws<KeyNotFoundException>(() => dict["a"]);
    }
}

public class LoaderTests : BunitContext
{
    private sealed class Counting : ComponentBase
    {
        public int Renders;
        /// <summary>
        /// Counts renders so the test can tell what Loader's creation and dispose trigger.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder) => Renders++;
    }

    [Theory]
    [InlineData(false, 1)]
    [InlineData(true, 2)]
    public async Task Loader_shows_the_indicator_while_it_lives_and_refreshes_on_dispose_only_when_asked(bool refresh, int renders)
    {
        var form = Render<Counting>().Instance;
        var shown = new List<bool>();

        // The Loader is created and disposed on the renderer's dispatcher, where component
        // re-renders must run.
        await Renderer.Dispatcher.InvokeAsync(() =>
        {
            using (new Loader(form, shown.Add, refresh))
                Assert.Equal([true], shown);
        });

        Assert.Equal([true, false], shown);
        // One render comes from Render<Counting>, and the Loader adds 1 without refresh or 2 with
        // it: false expects 2 renders and true expects 3.
        Assert.Equal(1 + renders, form.Renders);
    }
}

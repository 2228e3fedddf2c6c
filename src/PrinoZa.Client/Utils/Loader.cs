/*
 * Shows a busy indicator on a Blazor component for the lifetime of a using block. Construction
 * switches the indicator on and re-renders the component, and Dispose switches it off.
 */
using Microsoft.AspNetCore.Components;
using System.Reflection;

namespace PrinoZa.Client.Utils
{
  public class Loader : IDisposable
  {
    public Loader(ComponentBase form,
                  Action<bool> indicator,
                  bool refreshOnDispose = false)
    {
      Indicator = indicator;
      Form = form;
      RefreshOnDispose = refreshOnDispose;

      Indicator.Invoke(true);
      StateHasChanged();
    }

    private bool RefreshOnDispose { get; init; }
    private Action<bool> Indicator { get; init; }
    private ComponentBase Form { get; init; }

    public void Hide()
    {
      Indicator.Invoke(false);
      StateHasChanged();
    }

    public void Dispose()
    {
      Indicator.Invoke(false);

      // Without refreshOnDispose the flag changes but no re-render is requested, whereas Hide
      // always re-renders.
      if (RefreshOnDispose)
        StateHasChanged();
    }

    private void StateHasChanged()
    {
      // StateHasChanged is protected on ComponentBase, so it is found and invoked by reflection on
      // the component's runtime type.
      Form.GetType()
          .GetMethod("StateHasChanged", BindingFlags.Instance | BindingFlags.NonPublic)
          .Invoke(Form, null);
    }
  }
}

/*
 * Renders a logout control and runs the sign-out sequence. It shows a loading state, removes the
 * listed stored values through the platform service, then either signs out in-app or hands off to
 * a JavaScript call, and finally marks the app uninitialized. UseNativeFeatures picks the mode. In
 * non-native mode a hidden form posting logout=true to ApiEndpoint is rendered next to the
 * optional button. Parents with no visible button can start the same sequence through
 * TriggerLogoutAsync.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using nortetix.UI;
using nortetix.UI.Services;
using pE.Services.AppState;
using pE.Services.Platform;
using pE.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace pE.Services.Authentication
{
   public class AuthenticationLogout : ComponentBase
   {
      [Inject] private NavigationManager _navigationManager { get; set; }
      [Inject] private IAuthenticationBase _authentication { get; set; }
      [Inject] private IJSRuntime _jsRuntime { get; set; }
      [Inject] private IPlatformBase _platform { get; set; }
      [Inject] private IAppStateBase _appState { get; set; }


      [Parameter] public bool IsButtonHidden { get; set; } = false;

      [Parameter] public bool UseNativeFeatures { get; set; } = false;
      [Parameter] public bool IsLoading { get; set; } = false;

      [Parameter] public string Text { get; set; } = "/";
      [Parameter] public List<string> CookiesToClear { get; set; } = new List<string>();

      [Parameter] public string ApiEndpoint { get; set; } = "/api/logout";
      [Parameter] public string NavigateTo { get; set; } = "/";

      [Parameter] public EventCallback OnLogout { get; set; }

      [Parameter] public EventCallback OnExternalLogoutTrigger { get; set; }

      private bool _logoutStarted = false;
      /// <summary>
      /// Copy of UseNativeFeatures taken in OnParametersSet; the render path reads this copy, while
      /// OnLogoutClicked reads the parameter directly.
      /// </summary>
      public bool useNativeFeatures = false;

      protected override void OnInitialized()
      {
         // Only when the button is hidden and the parent has already supplied a callback is that
         // callback replaced with one that runs this component's logout sequence.
         if (IsButtonHidden)
         {
            if (OnExternalLogoutTrigger.HasDelegate)
            {
               OnExternalLogoutTrigger = EventCallback.Factory.Create(this, OnLogoutClicked);
            }
         }
      }
      protected override void OnParametersSet()
      {
         useNativeFeatures = UseNativeFeatures;
      }
      protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
      {
         if (!useNativeFeatures)
         {
            __builder.OpenElement(0, "form");
            __builder.AddAttribute(1, "id", "LogoutForm");
            __builder.AddAttribute(2, "action", ApiEndpoint);
            __builder.AddAttribute(3, "method", "post");
            __builder.AddAttribute(4, "style", "display:none;");
            __builder.AddMarkupContent(5, "<input type=\"hidden\" name=\"logout\" value=\"true\">");
            __builder.CloseElement();

         }
         // The button is left out when IsButtonHidden is set, which leaves TriggerLogoutAsync as
         // the way to start a logout.
         if (!IsButtonHidden)
         {
            __builder.OpenComponent<P11Button>(6);
            __builder.AddComponentParameter(7, "Text", Text);
            __builder.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnLogoutClicked));
            __builder.AddComponentParameter(9, "ButtonVariant", ButtonVariant.Outline);
            __builder.AddComponentParameter(10, "IsLoading", IsLoading);
            __builder.CloseComponent();


         }
      }



      public async Task TriggerLogoutAsync()
      {
         await OnLogoutClicked();
      }
      private async Task OnLogoutClicked()
      {
         // The global loading status is raised first and routes are told to refresh, so the whole
         // app reflects the logout before any storage is touched.
         _appState.UpdateAppLoadingStatus(APP_LOADING_STATUS.LOADING);
         _appState.RoutesStateHasChanged();

         IsLoading = true;
         StateHasChanged();
         // Awaiting the delay yields, so the render requested just above can show the button's
         // loading state before the slower steps run.
         await Task.Delay(200);

         // Clear cookies etc.
         if (CookiesToClear != null && CookiesToClear.Any())
         {
            // Each listed key is removed in list order, one awaited call at a time; a null or
            // empty list skips this step entirely.
            foreach (var item in CookiesToClear)
            {
               await _platform.RemoveAsync(item);
            }
         }

         if (UseNativeFeatures)
         {
            // A parent OnLogout handler takes over entirely; otherwise the injected service logs
            // out and NavigateTo is loaded with forceLoad true, so the page reloads rather than
            // routing in place.
            if (OnLogout.HasDelegate)
            {
               await OnLogout.InvokeAsync();
            }
            else
            {
               _authentication?.Logout();
               _navigationManager.NavigateTo(NavigateTo, true);
            }
         }
         else
         {
            // Non-native mode leaves the sign-out to this JavaScript function; the hidden
            // LogoutForm is rendered only in this mode.
            await _jsRuntime.InvokeVoidAsync("TpcModalJs.submitLogoutForm");
         }

         // Runs in both modes, once the chosen branch above has completed.
         _appState.UpdateIsAppInitialized(false);

         IsLoading = false;
      }

      public void Dispose()
      {
         if (_jsRuntime != null)
         {
            try
            {
               // The returned task is not awaited, so the empty catch covers only errors thrown
               // while starting the call.
               _jsRuntime.InvokeVoidAsync("pE_Web.notifications.dispose");
            }
            catch { }
         }
      }
   }
}

/*
 * Shows a language picker and collapsible Terms and EULA panels, plus Accept and Cancel buttons
 * that report the user's answer to the parent through OnResult. When Language is blank, it is
 * resolved from the app state's selected language, then from platform storage, and otherwise falls
 * back to "EN". Changing the picker writes Language and reloads translations through the app
 * state, and every label's T lookup draws on those translations. The picker and panels depend on
 * Visible, while the buttons depend only on IsAcceptButtonHidden, so either part can be shown
 * without the other.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using nortetix.UI;
using nortetix.UI.Services;
using pE.Services;
using pE.Services.AppState;
using pE.Services.GlobalState;
using pE.Services.Platform;
using pE.Utility;
using System;
using System.Threading.Tasks;

namespace pE.Services.Authentication
{
   public class AuthenticationTermsEula : ComponentBase
   {
      [Inject] private IGlobalStateBase _globalState { get; set; }
      [Inject] private IAppStateBase _appState { get; set; }
      [Inject] private IPlatformBase _platform { get; set; }
      [Inject] private IMessageBoxService _messageBoxService { get; set; }

      [Parameter] public bool Visible { get; set; } = true;

      [Parameter] public bool IsAcceptButtonHidden { get; set; } = false;

      [Parameter] public bool IsInitiallyOpen { get; set; } = false;

      /// <summary>
      /// A plain delegate rather than an EventCallback: it is called with true on Accept and false
      /// on Cancel, and skipped when null.
      /// </summary>
      [Parameter] public Action<bool> OnResult { get; set; }

      /// <summary>
      /// Not a parameter; it is filled by OnParametersSetAsync or by the picker, and passed to the
      /// picker as its bound value.
      /// </summary>
      public string Language { get; set; }

      protected override async Task OnParametersSetAsync()
      {
         // Resolution runs only while Language is blank, so a value chosen in the picker or set
         // earlier survives later parameter updates.
         if (_appState != null && string.IsNullOrWhiteSpace(Language))
         {
            if (_appState.HasSelectedLanguage())
            {
               Language = _appState.SelectedLanguage!;
            }
            else
            {
               // The storage key is the language key name with the application name appended, so
               // each application keeps its own stored language.
               var result = await _platform.GetAsync(_globalState.LocalStorage.language + Utility.Appl.ApplicationName);
               // A stored value is used only when the read returned something, reported no error
               // and held a non-empty string.
               if (result != null && string.IsNullOrEmpty(result.out_err) && !string.IsNullOrEmpty(result.out_value_str))
               {
                  Language = result.out_value_str!;
               }
               else
               {
                  // Only a reported error is shown to the user; a null result or an empty stored
                  // value falls through to the default without a message.
                  if (result != null && !string.IsNullOrEmpty(result.out_err))
                  {
                     // The title and the text are translated when app state exists, with the raw
                     // error text appended after a space.
                     await _messageBoxService.ShowOkAsync(_appState?.T("Error") ?? "Error", _appState?.T(Utility.Appl.DefaultErrorText) + " " + result.out_err);
                  }

                  // Every failed lookup ends here, so Language is never left blank after the
                  // storage branch runs.
                  Language = "EN";
               }
            }
         }
      }

      protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
      {
         // Visible hides only the picker and the panels; the buttons below follow
         // IsAcceptButtonHidden alone.
         if (Visible)
         {
            __builder.AddMarkupContent(0, "<div class=\"mt-3\"></div>\r\n    ");
            __builder.OpenComponent<P11Select<string, string>>(1);
            __builder.AddComponentParameter(2, "Name", "language");
            __builder.AddComponentParameter(3, "PlaceholderText", _appState.T("Select language"));
            __builder.AddComponentParameter(4, "AriaLabel", _appState.T("Select language"));
            __builder.AddComponentParameter(5, "Value", Language);
            // Two-way binding: a picker change writes into Language, which the empty check above
            // then leaves alone, and loads that language's texts for the terms.
            __builder.AddComponentParameter(6, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, async __value => { Language = __value; await _appState.LoadTranslations(false, __value); }, Language));
            // Supplied alongside Value and ValueChanged, following the Blazor binding convention,
            // to name Language as the bound field.
            __builder.AddComponentParameter(7, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => Language));
            __builder.AddAttribute(8, "ChildContent", (RenderFragment)((__builder2) =>
            {
               // One option per entry of AvailableLanguages: the key becomes the option value
               // written into Language, and the entry's value is the text shown.
               foreach (var availableLanguage in TranslationLanguages.AvailableLanguages)
               {
                  __builder2.OpenElement(9, "option");
                  __builder2.AddAttribute(10, "value", availableLanguage.Key);
                  __builder2.AddContent(11, availableLanguage.Value);
                  __builder2.CloseElement();
               }
            }));
            __builder.CloseComponent();
            __builder.AddMarkupContent(12, "\r\n    <div class=\"mb-1\"></div>\r\n    ");
            __builder.OpenComponent<P11HoverEffect>(13);
            __builder.AddComponentParameter(14, "HoverEffectVariant", HoverEffectVariant.Interactive);
            __builder.AddAttribute(15, "ChildContent", (RenderFragment)((__builder2) =>
            {
               __builder2.OpenComponent<P11AccordionNative>(16);
               // Only the Terms panel takes IsInitiallyOpen; the EULA panel below is given no such
               // parameter.
               __builder2.AddComponentParameter(17, "IsInitiallyOpen", IsInitiallyOpen);
               __builder2.AddAttribute(18, "Title", (RenderFragment)((__builder3) =>
               {
                  __builder3.OpenElement(19, "span");
                  __builder3.AddContent(20, _appState.T("Terms"));
                  __builder3.CloseElement();
               }));
               __builder2.AddAttribute(21, "ChildContent", (RenderFragment)((__builder3) =>
               {
                  __builder3.OpenElement(22, "div");
                  // The embedded page is shown without its header inside a box capped at 300px
                  // high that scrolls vertically; the EULA panel repeats this layout.
                  __builder3.AddAttribute(23, "style", "max-height: 300px; overflow-y: auto;");
                  __builder3.OpenComponent<Pages.Terms>(24);
                  __builder3.AddComponentParameter(25, "IsHeaderHidden", true);
                  __builder3.CloseComponent();
                  __builder3.CloseElement();
               }));
               __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
            __builder.AddMarkupContent(26, "\r\n    <div class=\"mb-1\"></div>\r\n    ");
            __builder.OpenComponent<P11HoverEffect>(27);
            __builder.AddComponentParameter(28, "HoverEffectVariant", HoverEffectVariant.Interactive);
            __builder.AddAttribute(29, "ChildContent", (RenderFragment)((__builder2) =>
            {
               __builder2.OpenComponent<P11AccordionNative>(30);
               __builder2.AddAttribute(31, "Title", (RenderFragment)((__builder3) =>
               {
                  __builder3.OpenElement(32, "span");
                  __builder3.AddContent(33, _appState.T("EULA"));
                  __builder3.CloseElement();
               }));
               __builder2.AddAttribute(34, "ChildContent", (RenderFragment)((__builder3) =>
               {
                  __builder3.OpenElement(35, "div");
                  __builder3.AddAttribute(36, "style", "max-height: 300px; overflow-y: auto;");
                  __builder3.OpenComponent<Pages.Eula>(37);
                  __builder3.AddComponentParameter(38, "IsHeaderHidden", true);
                  __builder3.CloseComponent();
                  __builder3.CloseElement();
               }));
               __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
         }
         if (!IsAcceptButtonHidden)
         {
            __builder.OpenElement(39, "div");
            __builder.AddAttribute(40, "class", "d-flex flex-column gap-2 mt-3");
            __builder.OpenComponent<P11Button>(41);
            __builder.AddComponentParameter(42, "Text", _appState.T("Accept"));
            __builder.AddComponentParameter(43, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleAccept));
            __builder.AddComponentParameter(44, "ButtonVariant", ButtonVariant.Filled);
            __builder.CloseComponent();
            __builder.AddMarkupContent(45, "\r\n        ");
            __builder.OpenComponent<P11Button>(46);
            __builder.AddComponentParameter(47, "Text", _appState.T("Cancel"));
            __builder.AddComponentParameter(48, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancel));
            __builder.AddComponentParameter(49, "ButtonVariant", ButtonVariant.Outline);
            __builder.CloseComponent();
            __builder.CloseElement();
         }
      }

      private async Task HandleAccept()
      {
         // Both handlers await 10 ms before invoking OnResult, so the parent's callback runs after
         // an asynchronous yield rather than directly inside the click dispatch.
         await Task.Delay(10);
         OnResult?.Invoke(true);
      }

      private async Task HandleCancel()
      {
         await Task.Delay(10);
         OnResult?.Invoke(false);
      }
   }
}

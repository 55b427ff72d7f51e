using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace nortetix.UI
{
    /// <summary>
    /// A highly versatile and streamlined label component designed for displaying text
    /// with various styling options, including alignment, weight, and controlled interactivity.
    ///
    /// Features:
    /// - Supports direct or custom text content for dynamic labeling
    /// - Offers configurable text alignment (left, center, right, justify)
    /// - Provides options for varied font weights (normal, bold, bolder)
    /// - Includes a convenient `IsRequired` visual indicator for form fields
    /// - Can be linked to form controls via ForId, supporting accessibility as a native <label> element
    /// - Function as an accessible, clickable element when OnClick is provided, rendering a <div>
    ///   with appropriate interactive attributes (role="button", tabindex).
    /// - Renders as a <p> element when neither ForId nor OnClick is provided
    /// - Allows for custom CSS classes and the flexible addition of other HTML attributes
    ///
    /// Usage:
    /// <P11Label Text="Your Text Content" HorizontalAlignment="HorizontalAlignment.Center" Weight="Weight.Bold" CssClass="my-label-style" />
    /// <P11Label ForId="myInput">Field Name</P11Label>
    /// <P11Label IsRequired="true" Text="Important Field" />
    /// <P11Label OnClick="HandleClick" Text="Clickable Label" /> <- Renders as an accessible <div>
    /// <P11Label Text="Simple label" />
    /// </summary>
    public class P11Label : ComponentBase
    {
        /// <summary>
        /// Gets or sets custom content to render inside the label.
        /// Takes precedence over Text.
        /// </summary>
        [Parameter]
        public RenderFragment? ChildContent { get; set; }

        /// <summary>
        /// Gets or sets the text content of the label.
        /// Use this for simple, plain-text labels.
        /// </summary>
        [Parameter]
        public string? Text { get; set; }

        /// <summary>
        /// Gets or sets the ID of the form control that this label is for.
        /// When set, the component will render as an HTML <label> element,
        /// associating it with the specified form control. This enhances accessibility.
        /// </summary>
        [Parameter]
        public string? ForId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this label represents a required form field.
        /// When true, a visual asterisk (*) indicating a required field will be appended.
        /// </summary>
        [Parameter]
        public bool IsRequired { get; set; } = false;

        /// <summary>
        /// Gets or sets an optional CSS class (or multiple classes) to apply to the label element.
        /// This allows for custom styling.
        /// </summary>
        [Parameter]
        public string? CssClass { get; set; }

        /// <summary>
        /// Captures any unmatched attributes passed to the component,
        /// allowing you to add custom attributes (e.g., data-*, title attributes, aria-* attributes).
        /// </summary>
        [Parameter(CaptureUnmatchedValues = true)]
        public Dictionary<string, object>? AdditionalAttributes { get; set; }

        /// <summary>
        /// Indicates whether the label component should be disabled.
        /// This typically adjusts its appearance (e.g., lower opacity, grayed-out color)
        /// and can mute interactivity (like click events).
        /// </summary>
        [Parameter]
        public bool Disabled { get; set; } = false;

        /// <summary>
        /// Gets or sets the font weight of the label.
        /// </summary>
        [Parameter]
        public Weight Weight { get; set; }

        /// <summary>
        /// Gets or sets the horizontal alignment of the label's text content.
        /// </summary>
        [Parameter]
        public HorizontalAlignment HorizontalAlignment { get; set; }

        /// <summary>
        /// Gets or sets a optional, predefined color variant from Bootstrap's semantic color system
        /// to customize the label's text color. This is for semantic color intent.
        /// </summary>
        [Parameter]
        public LabelVariant? LabelVariant { get; set; } = null;

        /// <summary>
        /// Gets or sets an optional, arbitrary CSS color value for the label's text.
        /// Ignored when ForceHighContrast or AutoTextColor is enabled.
        /// Example: "#0d6efd", "rgb(255, 0, 0)", "hotpink"
        /// </summary>
        [Parameter]
        public string? CustomColor { get; set; } = null;

        /// <summary>
        /// Gets or sets the typographical style variant for the label.
        /// </summary>
        [Parameter]
        public LabelTypography? LabelTypography { get; set; } = null;

        /// <summary>
        /// Gets or sets whether the label's text should be rendered with a strikethrough line.
        /// Corresponds to the CSS class: `text-decoration-line-through`.
        /// </summary>
        [Parameter]
        public bool Strikethrough { get; set; } = false;

        /// <summary>
        /// Gets or sets a Bootstrap surface variant to be applied as the label's background.
        /// </summary>
        [Parameter]
        public BackgroundVariant? BackgroundVariant { get; set; } = null;

        /// <summary>
        /// Gets or sets whether the label's text should be rendered in an italic font style (oblique).
        /// Corresponds to the CSS class: `fst-italic`.
        /// </summary>
        [Parameter]
        public bool Italic { get; set; } = false;

        /// <summary>
        /// Gets or sets whether the label's text should be rendered with an underline.
        /// Corresponds to the CSS class: `text-decoration-underline`.
        /// </summary>
        [Parameter]
        public bool Underline { get; set; } = false;

        /// <summary>
        /// Gets or sets the text transformation (e.g., uppercase, lowercase, capitalize).
        /// Corresponds to `text-uppercase`, `text-lowercase`, or `text-capitalize` CSS classes.
        /// </summary>
        [Parameter]
        public TextTransform? TextTransform { get; set; } = null;

        /// <summary>
        /// Gets or sets whether the label's text should be rendered in a monospace font style.
        /// Corresponds to the CSS class: `font-monospace`.
        /// </summary>
        [Parameter]
        public bool Monospace { get; set; } = false;

        /// <summary>
        /// Gets or sets a value indicating whether the high contrast variant should be forced regardless of the ambient background.
        /// </summary>
        [Parameter]
        public bool ForceHighContrast { get; set; } = false;

        /// <summary>
        /// Gets or sets a value indicating whether the label's text color should be automatically
        /// adjusted for optimal contrast against the specified BackgroundVariant.
        /// </summary>
        [Parameter]
        public bool AutoTextColor { get; set; } = false;

        /// <summary>
        /// Gets or sets an optional callback that is invoked when the label is clicked.
        /// When provided, the label will be rendered as an accessible, clickable element (a <div>).
        /// The 'ForId' parameter will be ignored if OnClick is present.
        /// </summary>
        [Parameter]
        public EventCallback<MouseEventArgs> OnClick { get; set; }

        /// <summary>
        /// Gets or sets a custom string to be used for the `aria-label` attribute.
        /// This is CRUCIAL for accessibility if the label's visible content (ChildContent)
        /// does not fully describe its clickable function, or if it needs a distinct identifier.
        /// </summary>
        [Parameter]
        public string? AriaLabel { get; set; }


        // Collects validation/configuration errors.
        private StringBuilder _configurationErrorMessages = new StringBuilder();
        private bool _hasConfigurationError => _configurationErrorMessages.Length > 0;

        /// <summary>
        /// Gets or sets a flag to show development errors.
        /// </summary>
        [Parameter]
        public bool ShowDevelopmentErrors { get; set; } = true;

        // --- Computed CSS classes ---
        protected string CalculatedCssClass { get; set; } = string.Empty;

        /// <summary>
        /// Falls back from AriaLabel to Text to a generic "Label" when only ChildContent exists; an
        /// empty string results when none is set, which is the case PerformValidation warns about.
        /// </summary>
        protected string CalculatedAriaLabel =>
            AriaLabel ?? Text ?? (ChildContent != null ? "Label" : string.Empty);

        protected string LabelAlignmentClass => HorizontalAlignment switch
        {
            HorizontalAlignment.Left => "text-start",
            HorizontalAlignment.Center => "text-center",
            HorizontalAlignment.Right => "text-end",
            HorizontalAlignment.Justify => "text-justify",
            _ => string.Empty
        };

        protected string LabelFontWeightClass => Weight switch
        {
            Weight.Bold => "fw-bold",
            Weight.Bolder => "fw-bolder",
            _ => "fw-normal",
        };

        protected bool IsClickable => OnClick.HasDelegate;

        protected string LabelInteractiveClass => IsClickable ? "cursor-pointer" : string.Empty;

        protected string CustomColorStyle
        {
            get
            {
                // CustomColor only applies when neither ForceHighContrast nor AutoTextColor is on,
                // so those two always win over an explicit colour, matching the variant logic in
                // LabelVariantClass.
                if (!ForceHighContrast && !AutoTextColor && !string.IsNullOrEmpty(CustomColor))
                {
                    // The !important keeps this inline colour above any text-* utility class that
                    // LabelVariantClass may also emit.
                    return $"color: {CustomColor} !important;";
                }
                return string.Empty;
            }
        }

        protected string LabelDisabledClass => Disabled ? "text-body-secondary pe-none" : string.Empty;

        protected string LabelVariantClass
        {
            get
            {
                // Precedence is ForceHighContrast, then AutoTextColor (only when a
                // BackgroundVariant exists), then the explicit LabelVariant. AutoTextColor with no
                // background falls through to LabelVariant.
                LabelVariant? effectiveVariant = null;

                if (ForceHighContrast)
                {
                    effectiveVariant = nortetix.UI.LabelVariant.Dark;
                }
                else if (AutoTextColor && BackgroundVariant.HasValue)
                {
                    // ForceHighContrast is always false on this branch, since the first branch
                    // handles the true case.
                    effectiveVariant = UiUtilities.GetContrastingLabelVariant(BackgroundVariant.Value, ForceHighContrast);
                }
                else
                {
                    effectiveVariant = LabelVariant;
                }

                if (effectiveVariant.HasValue)
                {
                    // Normalize the label variant to match CSS class names
                    var variantName = effectiveVariant.Value.ToString();
                    // Enum names are turned into hyphenated class names, e.g. PrimaryEmphasis
                    // gives "text-primary-emphasis" and a name ending in 50 such as Black50 gives
                    // "text-black-50"; other names are just lowercased.
                    if (variantName.EndsWith("Emphasis"))
                    {
                        return $"text-{variantName.ToLower().Replace("emphasis", "-emphasis")}";
                    }
                    if (variantName.EndsWith("50"))
                    {
                        return $"text-{variantName.ToLower().Replace("50", "-50")}";
                    }
                    return $"text-{variantName.ToLower()}";
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Underscores in enum names become hyphens, so a member named Display_1 yields the class
        /// "display-1".
        /// </summary>
        protected string LabelTypographyClass => LabelTypography.HasValue ? $"{LabelTypography.Value.ToString().Replace("_", "-").ToLowerInvariant()}" : string.Empty;
        protected string LabelStrikethroughClass => Strikethrough ? "text-decoration-line-through" : string.Empty;
        /// <summary>
        /// ForceHighContrast overrides any BackgroundVariant with a white background, pairing with
        /// the Dark text variant chosen in LabelVariantClass.
        /// </summary>
        protected string LabelBackgroundClass => !ForceHighContrast
            ? (BackgroundVariant.HasValue ? $"bg-{BackgroundVariant.Value.ToString().Replace("_", "-").ToLowerInvariant()}" : string.Empty)
            : "bg-white";
        protected string LabelItalicClass => Italic ? "fst-italic" : string.Empty;
        protected string LabelUnderlineClass => Underline ? "text-decoration-underline" : string.Empty;
        protected string LabelTextTransformClass => TextTransform.HasValue ? $"text-{TextTransform.Value.ToString().ToLowerInvariant()}" : string.Empty;
        protected string LabelMonospaceClass => Monospace ? "font-monospace" : string.Empty;


        /// <summary>
        /// Called when parameters are set on the component.
        /// Handles computing CSS classes and performing parameter validation.
        /// </summary>
        protected override void OnParametersSet()
        {
            // Must run before validation, because the builder is reused across parameter sets;
            // without clearing, warnings from earlier renders would pile up and keep the error
            // panel visible after the cause was removed.
            _configurationErrorMessages.Clear(); // Clear previous errors
            GenerateCssClasses(); // Generate CSS
            PerformValidation(); // Perform validation

            base.OnParametersSet();
        }

        private void GenerateCssClasses()
        {
            var classes = new StringBuilder();

            // Base form label class when rendered as a <label>
            if (!string.IsNullOrEmpty(ForId) && !IsClickable)
            {
                classes.Append("form-label");
            }

            // Each part is prefixed with a space so empty parts leave only extra whitespace, which
            // the final Trim removes at the ends. Interior runs of spaces can remain, which
            // browsers ignore in a class list.
            classes.Append($" {CssClass}"); // Apply any custom classes. Uses interpolation to ensure leading space.
            classes.Append($" {LabelAlignmentClass}");
            classes.Append($" {LabelFontWeightClass}");
            classes.Append($" {LabelDisabledClass}");
            classes.Append($" {LabelVariantClass}");
            classes.Append($" {LabelTypographyClass}");
            classes.Append($" {LabelStrikethroughClass}");
            classes.Append($" {LabelBackgroundClass}");
            classes.Append($" {LabelItalicClass}");
            classes.Append($" {LabelUnderlineClass}");
            classes.Append($" {LabelTextTransformClass}");
            classes.Append($" {LabelMonospaceClass}");

            if (IsClickable)
            {
                classes.Append($" {LabelInteractiveClass}");
            }

            CalculatedCssClass = classes.ToString().Trim();
        }

        /// <summary>
        /// Performs assertion checks on component parameters and records warnings/errors.
        /// </summary>
        private void PerformValidation()
        {
            // Whitespace-only Text or AriaLabel passes this check even though it gives screen
            // readers nothing to read.
            if (IsClickable && string.IsNullOrEmpty(AriaLabel) && string.IsNullOrEmpty(Text) && ChildContent == null)
            {
                _configurationErrorMessages.AppendLine("P11Label Accessibility Warning: This P11Label is clickable (OnClick assigned) but has no visible content (Text or ChildContent) and no explicit AriaLabel. This might make it inaccessible for screen reader users. Provide text or an AriaLabel.");
            }

            if (IsClickable && !string.IsNullOrEmpty(ForId))
            {
                _configurationErrorMessages.AppendLine("P11Label Configuration Warning: 'ForId' is set, but 'OnClick' is also assigned. When 'OnClick' is present, the component renders as a button-like <div>, and the 'ForId' parameter will be ignored. Consider removing 'ForId' if the label's primary purpose is click interaction, or remove 'OnClick' if it's meant solely as a form label.");
            }
        }

        /// <summary>
        /// Renders the main content of the label (either custom child content or plain text),
        /// including the required indicator if applicable.
        /// </summary>
        protected RenderFragment RenderContent()
        {
            // The fragment reads parameters when it renders, not when it is created, so it
            // reflects the values current at render time.
            return builder =>
            {
                if (ChildContent != null)
                {
                    builder.AddContent(0, ChildContent);
                }
                else if (!string.IsNullOrEmpty(Text))
                {
                    builder.AddContent(0, Text);
                }
                else
                {
                    // Visible placeholder when neither ChildContent nor non-empty Text is given,
                    // so a misconfigured label is noticed on screen.
                    builder.AddContent(0, "Label content missing!");
                }

                if (IsRequired)
                {
                    builder.OpenElement(1, "span");
                    builder.AddAttribute(2, "class", "text-danger");
                    // The asterisk is hidden from assistive technology; the required state must be
                    // conveyed by the associated form control.
                    builder.AddAttribute(3, "aria-hidden", "true");
                    builder.AddContent(4, "*");
                    builder.CloseElement();
                }
            };
        }

        /// <summary>
        /// Handles keydown events for the clickable div, making it accessible via keyboard (Enter or Space).
        /// </summary>
        /// <param name="e">The keyboard event arguments.</param>
        protected async Task HandleKeyDown(KeyboardEventArgs e)
        {
            // Enter and Space mirror native button activation, and like a click they do nothing
            // while Disabled. The callback gets an empty MouseEventArgs because no pointer data
            // exists for keyboard input.
            if (IsClickable && !Disabled)
            {
                if (e.Key == "Enter" || e.Key == " ")
                {
                    await OnClick.InvokeAsync(new MouseEventArgs());
                }
            }
        }

        /// <summary>
        /// Renders a clickable <div>, a <label> bound to ForId, or a plain <p>,
        /// followed by the configuration error panel when applicable.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (IsClickable)
            {
                builder.OpenElement(0, "div");
                // Added before the component's own attributes, so class, style, role and similar
                // set below replace same-named values passed by the caller.
                builder.AddMultipleAttributes(1, AdditionalAttributes);
                builder.AddAttribute(2, "class", CalculatedCssClass);
                builder.AddAttribute(3, "style", CustomColorStyle);
                builder.AddAttribute(4, "role", "button");
                builder.AddAttribute(5, "tabindex", "0");
                // Wrapping OnClick through the factory with this as receiver lets the component
                // re-render after the handler runs.
                builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
                builder.AddAttribute(7, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, HandleKeyDown));
                builder.AddAttribute(8, "aria-label", CalculatedAriaLabel);
                builder.AddContent(9, RenderContent());
                builder.CloseElement();
            }
            else if (!string.IsNullOrEmpty(ForId))
            {
                builder.OpenElement(10, "label");
                builder.AddMultipleAttributes(11, AdditionalAttributes);
                builder.AddAttribute(12, "class", CalculatedCssClass);
                builder.AddAttribute(13, "for", ForId);
                builder.AddAttribute(14, "style", CustomColorStyle);
                builder.AddContent(15, RenderContent());
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(16, "p");
                builder.AddMultipleAttributes(17, AdditionalAttributes);
                builder.AddAttribute(18, "class", CalculatedCssClass);
                builder.AddAttribute(19, "style", CustomColorStyle);
                builder.AddContent(20, RenderContent());
                builder.CloseElement();
            }

            // The error panel renders as a sibling after the label element, not inside it, and
            // only while ShowDevelopmentErrors is true, which is the default.
            if (_hasConfigurationError && ShowDevelopmentErrors)
            {
                builder.OpenElement(21, "div");
                builder.AddAttribute(22, "class", "alert alert-danger mt-2");
                builder.AddAttribute(23, "role", "alert");
                builder.AddMarkupContent(24, "<h5 class=\"alert-heading\">P11Label Configuration Error:</h5>");
                builder.OpenElement(25, "p");
                // Messages are added as text content, so any markup in them is escaped; line
                // breaks from AppendLine collapse in the <p>.
                builder.AddContent(26, _configurationErrorMessages.ToString());
                builder.CloseElement();
                builder.AddMarkupContent(27, "<hr>");
                builder.AddMarkupContent(28, "<p class=\"mb-0\">This is only visible during development. Please correct the parameters or set <code>ShowDevelopmentErrors = false</code> to suppress this warning.</p>");
                builder.CloseElement();
            }
        }
    }
}

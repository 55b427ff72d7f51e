namespace nortetix.UI.Models
{
    /// <summary>
    /// The two built-in colour sheets P11MonoMode hands to IThemeService when UseCssDefault is
    /// set. Both are written after Bootstrap 5.3, so equal selectors here win.
    /// </summary>
    public static class CssColorThemeBootstrapAndMono
    {
        /// <summary>
        /// Bootstrap's own light colours for the variables the mono sheet changes.
        /// </summary>
        public const string CssBootstrapColor = @"
:root {
  --bs-body-color: #212529; --bs-body-color-rgb: 33, 37, 41;
  --bs-body-bg: #fff; --bs-body-bg-rgb: 255, 255, 255;
  --bs-emphasis-color: #000; --bs-border-color: #dee2e6;
  --bs-link-color: #0d6efd; --bs-link-color-rgb: 13, 110, 253;
}
";

        /// <summary>
        /// Two-colour sheet: --tpc-color-light is the background, --tpc-color-dark the ink. Every
        /// theme colour, link, border and button is drawn from these two; P11MonoMode writes the
        /// picked colours into the variables (and their -rgb forms) after this sheet.
        /// </summary>
        public const string CssMonoColor = @"
:root {
  --tpc-color-light: #ffffff; --tpc-color-light-rgb: 255, 255, 255;
  --tpc-color-dark: #000000; --tpc-color-dark-rgb: 0, 0, 0;
  --bs-body-color: var(--tpc-color-dark); --bs-body-color-rgb: var(--tpc-color-dark-rgb);
  --bs-body-bg: var(--tpc-color-light); --bs-body-bg-rgb: var(--tpc-color-light-rgb);
  --bs-emphasis-color: var(--tpc-color-dark); --bs-border-color: var(--tpc-color-dark);
  --bs-secondary-color: rgba(var(--tpc-color-dark-rgb), .75);
  --bs-secondary-bg: var(--tpc-color-light); --bs-tertiary-bg: var(--tpc-color-light);
  --bs-link-color: var(--tpc-color-dark); --bs-link-color-rgb: var(--tpc-color-dark-rgb);
  --bs-link-hover-color: var(--tpc-color-dark); --bs-link-hover-color-rgb: var(--tpc-color-dark-rgb);
  --bs-primary: var(--tpc-color-dark); --bs-primary-rgb: var(--tpc-color-dark-rgb);
  --bs-secondary: var(--tpc-color-dark); --bs-secondary-rgb: var(--tpc-color-dark-rgb);
  --bs-success: var(--tpc-color-dark); --bs-success-rgb: var(--tpc-color-dark-rgb);
  --bs-info: var(--tpc-color-dark); --bs-info-rgb: var(--tpc-color-dark-rgb);
  --bs-warning: var(--tpc-color-dark); --bs-warning-rgb: var(--tpc-color-dark-rgb);
  --bs-danger: var(--tpc-color-dark); --bs-danger-rgb: var(--tpc-color-dark-rgb);
  --bs-dark: var(--tpc-color-dark); --bs-dark-rgb: var(--tpc-color-dark-rgb);
  --bs-light: var(--tpc-color-light); --bs-light-rgb: var(--tpc-color-light-rgb);
}
body { background-color: var(--tpc-color-light); color: var(--tpc-color-dark); }
.btn {
  --bs-btn-color: var(--tpc-color-dark); --bs-btn-bg: var(--tpc-color-light); --bs-btn-border-color: var(--tpc-color-dark);
  --bs-btn-hover-color: var(--tpc-color-light); --bs-btn-hover-bg: var(--tpc-color-dark); --bs-btn-hover-border-color: var(--tpc-color-dark);
  --bs-btn-active-color: var(--tpc-color-light); --bs-btn-active-bg: var(--tpc-color-dark); --bs-btn-active-border-color: var(--tpc-color-dark);
  --bs-btn-disabled-color: var(--tpc-color-dark); --bs-btn-disabled-bg: var(--tpc-color-light); --bs-btn-disabled-border-color: var(--tpc-color-dark);
}
.form-control, .form-select, .form-check-input, .dropdown-menu, .modal-content, .card, .list-group-item, .toast {
  background-color: var(--tpc-color-light); color: var(--tpc-color-dark); border-color: var(--tpc-color-dark);
}
.form-check-input:checked { background-color: var(--tpc-color-dark); border-color: var(--tpc-color-dark); }
[class*=""text-bg-""], .alert { background-color: var(--tpc-color-light) !important; color: var(--tpc-color-dark) !important; border: 1px solid var(--tpc-color-dark); }
.btn-close-white { filter: none; }
";
    }
}

/*
 * Lists the kinds of UI layer, such as drawers, modals, toasts and pages.
 */
namespace nortetix.UI.Services
{
    public enum UiLayerType
    {
        P11DrawerNative,
        P11FloatingPanel,
        P11ModalNative,
        P11Modal,
        P11MessageBox,
        P11Toast,
        P11PageNative,
    }
}

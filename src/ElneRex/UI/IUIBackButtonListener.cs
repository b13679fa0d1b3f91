/*
 * Contract for UI objects that register, deregister and handle back-button presses.
 */
namespace ElneRex.UI
{
    public interface IUIBackButtonListener
    {
        void RegisterBackButton();

        void DeregisterBackButton();

        bool BackButtonPressed();
    }
}

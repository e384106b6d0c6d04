/*
 * Menu input source: vertical movement as a digital step or an analog value, plus a check for each
 * button press.
 */
using FlatRedBall.Input;

namespace StickyBump.Interface.Gui.GuiInput
{
    public interface IGuiInputSource
    {
        int GetDigitalVerticalMovement();
        float GetAnalogVerticalMovement();
        bool WasOKPressed();
        bool WasBackPressed();
        bool WasStartPressed();
        bool WasNextPressed();
        bool WasPrevPressed();
    }
}

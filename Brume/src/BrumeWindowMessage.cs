/*
 * Lists the window input events the engine tells apart: application activation, key down and up,
 * mouse movement and wheel, and up, down and double-click for each mouse button.
 */
namespace Brume 
{ 
    public enum BrumeWindowMessage 
    { 
        ActivateApplication, 
        KeyDown, 
        KeyUp, 
        MouseMove, 
        MouseWheel, 
        LeftButtonDown, 
        LeftButtonDoubleClick, 
        LeftButtonUp, 
        RightButtonUp, 
        RightButtonDown, 
        RightButtonDoubleClick, 
        MiddleButtonUp, 
        MiddleButtonDown, 
        MiddleButtonDoubleClick, 
        XButtonUp, 
        XButtonDown, 
        XButtonDoubleClick 
    } 
} 

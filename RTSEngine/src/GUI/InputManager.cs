/*
 * Holds no state or behaviour, and constructing it does nothing.
 */
namespace RTSEngine.GUI
{
    public class InputManager
    {
        public InputManager()
        {
        }
    }
}

namespace Brume {
    using System.Windows.Forms;

    using Microsoft.DirectX;
    using Microsoft.DirectX.DirectInput;

    /// <summary>
    /// Static wrapper over a single DirectInput mouse device; Init must run before any other
    /// member, since every call uses the shared device.
    /// </summary>
    public static class BrumeMouse {
        private static Device device;
        private static Control parent;

        public static void Init(Control form) {
            Init(form, false, true);
        }

        /// <summary>
        /// The cooperative level is built from two independent choices: exclusive or non-exclusive
        /// access, and foreground or background focus.
        /// </summary>
        public static void Init(Control form, bool exclusive, bool foreground) {
            parent = form;
            try {
                // Create new device
                device = new Device(SystemGuid.Mouse);
            } catch(DirectXException e) {
                throw new BrumeException("BrumeMouse.init : Unable to create device.", e);
            }
            CooperativeLevelFlags cooperativeLevelFlags;
            if(exclusive) {
                cooperativeLevelFlags = CooperativeLevelFlags.Exclusive;
            } else {
                cooperativeLevelFlags = CooperativeLevelFlags.NonExclusive;
            }

            if(foreground) {
                cooperativeLevelFlags |= CooperativeLevelFlags.Foreground;
            } else {
                cooperativeLevelFlags |= CooperativeLevelFlags.Background;
            }

            device.SetCooperativeLevel(parent.Handle, cooperativeLevelFlags);
            Acquire();
        }

        /// <summary>
        /// Acquire failures are swallowed so callers can retry later; GetMouseDelta and
        /// IsMouseButtonPressed call this again after a read fails.
        /// </summary>
        public static void Acquire() {
            try {
                device.Acquire();
            } catch {
            }
        }

        /// <summary>
        /// Index selects the button as reported by DirectInput; 0, 1 and 2 are used below for left,
        /// right and center.
        /// </summary>
        public static bool IsMouseButtonPressed(int index) {
            try {
                // Poll the device to read the current state
                device.Poll();
                // Retrieve the state of the mouse
                MouseState state = device.CurrentMouseState;
                byte[] mouseButtons = state.GetMouseButtons();
                // Any non-zero byte counts as pressed.
                if(mouseButtons[index] != 0) {
                    return true;
                }

                return false;

            } catch(DirectXException) {
                // We got a failure, so the focus was lost.
                Acquire();
                return false;
            }
        }

        public static bool IsLeftButtonPressed() {
            return IsMouseButtonPressed(0);
        }

        public static bool IsRightButtonPressed() {
            return IsMouseButtonPressed(1);
        }

        public static bool IsCenterButtonPressed() {
            return IsMouseButtonPressed(2);
        }

        /// <summary>
        /// Returns movement since the previous poll, with z as the wheel; on a read failure all
        /// three are zero and the device is reacquired for the next call.
        /// </summary>
        public static void GetMouseDelta(out int x, out int y, out int z) {
            try {
                // Poll the device to read the current state
                device.Poll();
                // Retrieve the state of the mouse
                MouseState state = device.CurrentMouseState;
                x = state.X;
                y = state.Y;
                z = state.Z;
                return;
            } catch(DirectXException) {
                // We got a failure, so the focus was lost.
                Acquire();
                x = 0;
                y = 0;
                z = 0;
            }
        }
    }
}

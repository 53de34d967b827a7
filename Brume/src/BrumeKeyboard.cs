using System;
using System.Windows.Forms;
using Brume;
using Microsoft.DirectX;
using Microsoft.DirectX.DirectInput;


namespace Brume
{
    /// <summary>
    /// Keyboard controller
    /// </summary>
    public static class BrumeKeyboard
    {
        /// <summary>
        /// directx input device for keyboard
        /// </summary>
        static private Device device = null;

        /// <summary>
        /// true if the keyboard is an immediate buffered device
        /// </summary>
        private static bool immediate = true;

        /// <summary>
        /// instance of the control which controls the device
        /// </summary>
        private static Control parent = null;

        /// <summary>
        /// buffer size
        /// </summary>
        private const int BUFFER_SIZE = 20;

        /// <summary>
        /// pg keydown time or speedboost
        /// </summary>
        private static float keyDelay = 0.2f;

        /// <summary>
        /// keydown time for each key or speedboost
        /// </summary>
        private static float[] delays;

        /// <summary>
        /// Initialize the system for input options
        /// </summary>
        /// <param name="parent">Instance of the control involved in the options</param>
        public static void Init(Control parent, float delay) {
            // Non-exclusive, foreground, Windows key left active, immediate state reads.
            Init(parent, false, true, false, true, delay);
        }

        /// <summary>
        /// Brume keyboard controller
        /// </summary>
        /// <param name="parent">parent control</param>
        /// <param name="exclusive">false</param>
        /// <param name="foreground">true</param>
        /// <param name="disableWindowsKey">false</param>
        /// <param name="immediate">true if device is immediate keyboard</param>
        /// <param name="delay">delay for multiple keys to be treated</param>
        public static void Init(Control form, bool exclusive, bool foreground, bool disableWindowsKeys, bool isImmediate, float delay) {
            // Settings are stored before Free, so calling Init again releases the previous device
            // and builds a new one.
            BrumeKeyboard.parent = form;
            immediate = isImmediate;
            BrumeKeyboard.Free();

            CooperativeLevelFlags flags;
            if (exclusive) {
                flags = CooperativeLevelFlags.Exclusive;
            }
            else {
                flags = CooperativeLevelFlags.NonExclusive;
            }
            if (foreground) {
                flags |= CooperativeLevelFlags.Foreground;
            }
            else {
                flags |= CooperativeLevelFlags.Background;
            }

            // The Windows key is only blocked in non-exclusive foreground mode. Any other
            // combination ignores disableWindowsKeys.
            if (disableWindowsKeys && !exclusive) {
                if (foreground) {
                    flags |= CooperativeLevelFlags.NoWindowsKey;
                }
            }
            try {
                BrumeKeyboard.device = new Device(SystemGuid.Keyboard);
            }
            catch (DirectXException e) {
                BrumeKeyboard.Free();
                throw new BrumeException("BrumeKeyboard.init : Unable to create device.", e);
            }

            try {
                BrumeKeyboard.device.SetCooperativeLevel(parent.Handle, flags);
            }
            catch (DirectXException e) {
                // A failure in foreground mode is swallowed and setup continues. Only background
                // mode turns it into a BrumeException.
                if (foreground == false) {
                    BrumeKeyboard.Free();
                    throw new BrumeException("BrumeKeyboard.init : SetCooperativeLevel() returned UnsupportedException.\n"
                                                + "For security reasons, background keyboard\n"
                                                + " access is not allowed.", e);
                }
            }

            // Buffered mode holds up to BUFFER_SIZE events. If setting it fails, Init returns
            // without acquiring the device or setting the delay table.
            if (!immediate) {
                try {
                    BrumeKeyboard.device.Properties.BufferSize = BUFFER_SIZE;
                }
                catch (DirectXException) {
                    return;
                }
            }
            try {
                // An acquire failure is ignored here. IsPressed tries to acquire again whenever a
                // state read fails.
                BrumeKeyboard.device.Acquire();
            }
            catch (Exception) {
            }

            BrumeKeyboard.keyDelay = delay;

            // stock options
            delays = new float[238];

            for (int i = 1; i < 237; i++) {
                delays[i] = 0;
            }
        }

        /// <summary>
        /// Release the system for input
        /// </summary>
        public static void Free() {
            if (null != BrumeKeyboard.device) {
                BrumeKeyboard.device.Unacquire();
                BrumeKeyboard.device.Dispose();
                BrumeKeyboard.device = null;
            }
        }

        /// <summary>
        /// return true if the queried key is pressed
        /// </summary>
        /// <param name="key">The key to inspect</param>
        /// <returns>true if key is pressed, false otherwise</returns>
        public static bool IsPressed(BrumeKey key) {
            // Buffered mode never reports a key as pressed through this method.
            if (immediate) {
                KeyboardState state = null;

                if (device == null) {
                    throw new BrumeException("BrumeKeyboard.isPressed : no device");
                }

                try {
                    // If the read fails, for example after focus is lost, the device is
                    // re-acquired and the key counts as not pressed for this call.
                    state = device.GetCurrentKeyboardState();
                }
                catch (DirectXException) {
                    try {
                        device.Acquire();
                    } catch (Exception) {
                    }
                    return false;
                }
                return state[(Key)key];
            }
            return false;
        }

        /// <summary>
        /// returns true if the queried key is pressed but delayed
        /// </summary>
        /// <param name="key">the key to inspect</param>
        /// <param name="elapsedTime">the normalized delay first pressure</param>
        /// <returns>true if key is pressed, false otherwise</returns>
        public static bool IsPressedDelayed(BrumeKey key, float elapsedTime) {
            // (int)key indexes delays, so key values must stay below 238. After a press the key is
            // blocked for keyDelay. Example: with 0.2 and 0.05 per call, the next four calls
            // return false and the fifth reads the key again. The countdown only advances while
            // this key is polled.
            if (delays[(int)key] <= 0) {
                bool state = IsPressed(key);
                if (state) {
                    delays[(int)key] = keyDelay;
                }
                return state;
            } else {
                delays[(int)key] -= elapsedTime;
                return false;
            }
        }
    }
}

/*
 * The camera is driven each frame by Move. While the cursor is over the render area, it scrolls
 * near window edges, scrolls trackball-style while the center button is held, and starts a
 * decaying wheel zoom. Arrow keys then scroll at QUICK speed, and the base Move runs last. The
 * zoom keeps its velocity and its remaining frames in fields across calls. It bounces back once
 * the height leaves the 9 to 20 band.
 */
using System;
using Brume;

namespace RTSEngine.GUI.Camera
{
    public class ZoomRTSCamera : BrumeRTSCamera
    {
        #region CameraSpeed enum

        /// <summary>
        /// Five levels, ordered from slowest to fastest. GetSpeed maps each level to a factor.
        /// </summary>
        public enum CameraSpeed
        {
            SLOWEST,
            SLOW,
            MEDIUM,
            QUICK,
            HIGH
        }

        #endregion

        #region Speed constants

        /// <summary>
        /// These factors are passed with the elapsed time to the base move methods. HIGH is nine
        /// times SLOWEST.
        /// </summary>
        private const float SlowestSpeed = 0.001f;
        private const float SlowSpeed = 0.002f;
        private const float MediumSpeed = 0.004f;
        private const float QuickSpeed = 0.006f;
        private const float HighSpeed = 0.009f;

        #endregion

        #region Border constants

        /// <summary>
        /// These are pixel distances from a window edge. Under 60 starts SLOWEST scrolling; under
        /// 15 gives HIGH.
        /// </summary>
        private const int SlowestBorder = 60;
        private const int SlowBorder = 45;
        private const int MediumBorder = 25;
        private const int QuickBorder = 20;
        private const int HighBorder = 15;

        #endregion


        #region Trackball modifiers

        /// <summary>
        /// These are pixel offsets from the point where the center button was first pressed. An
        /// offset must exceed 1 to move anything, and above 90 it gives HIGH.
        /// </summary>
        private const int TrackBallSlowestBorder = 1;
        private const int TrackBallSlowBorder = 15;
        private const int TrackBallMediumBorder = 30;
        private const int TrackBallQuickBorder = 60;
        private const int TrackBallHighBorder = 90;

        #endregion

        #region ZoomAnnimation constant

        /// <summary>
        /// This is the number of frames a wheel zoom lasts. Each DecreaseSpeedMove call uses up
        /// one.
        /// </summary>
        private const int ZoomAnimLenght = 70;

        #endregion

        #region Trackball properties

        /// <summary>
        /// The window cursor position at the moment the center button went down is the trackball
        /// anchor.
        /// </summary>
        private int PosYAtClick;
        private int PosXAtClick;
        /// <summary>
        /// FirstClick is true while the button is up, so the next press records a new anchor.
        /// </summary>
        private bool FirstClick;

        #endregion

        #region Zoom properties

        /// <summary>
        /// SpeedZoom is the velocity along Dir. Its sign picks the zoom direction.
        /// </summary>
        private float SpeedZoom;
        /// <summary>
        /// Animtrame counts the frames left. CheckZoom moves the camera only while it is positive.
        /// </summary>
        private int Animtrame;
        /// <summary>
        /// This is set when the height first leaves the band, so the bounce starts only once per
        /// exit.
        /// </summary>
        private bool BorderDetected;

        #endregion


        public ZoomRTSCamera (BrumeVector pPos) : base("gameCamera")
        {
            // The X component reuses MediumSpeed's value of 0.004. After normalizing, the
            // direction is about (0.004, -0.894, 0.447), looking down and toward +Z.
            var normal = new BrumeVector(MediumSpeed, -0.8f, 0.4f);
            normal.Normalize();
            // With the usual cross product, (a, b, c) × (1, 0, 0) = (0, c, -b). That gives about
            // (0, 0.447, 0.894), perpendicular to the direction.
            BrumeVector up = BrumeVector.Cross(normal, new BrumeVector(1, 0, 0));
            up.Normalize();
            Pos = pPos;
            Orient(normal, up);
        }

        public ZoomRTSCamera (BrumeVector pPos, BrumeVector pDir, BrumeVector pUp)
            : base("gameCamera", pPos, pDir, pUp)
        {
        }

        /// <summary>
        /// Each CameraSpeed overload converts the level to its factor and calls the overload that
        /// takes a float speed.
        /// </summary>
        public void MoveUp (float pElapsedTime, CameraSpeed pSpeed)
        {
            MoveUp(pElapsedTime, GetSpeed(pSpeed));
        }

        /* pElapsedTime is the time elapsed between the last update and the current one */

        public void MoveDown (float pElapsedTime, CameraSpeed pSpeed)
        {
            MoveDown(pElapsedTime, GetSpeed(pSpeed));
        }

        /* pElapsedTime is the time elapsed between the last update and the current one */

        public void MoveRight (float pElapsedTime, CameraSpeed pSpeed)
        {
            MoveRight(pElapsedTime, GetSpeed(pSpeed));
        }

        /* pElapsedTime is the time elapsed between the last update and the current one */

        public void MoveLeft (float pElapsedTime, CameraSpeed pSpeed)
        {
            MoveLeft(pElapsedTime, GetSpeed(pSpeed));
        }

        /// <summary>
        /// A value outside the five levels returns 0, so it moves nothing.
        /// </summary>
        private float GetSpeed (CameraSpeed pSpeed)
        {
            switch (pSpeed)
            {
                case CameraSpeed.SLOWEST:
                    return SlowestSpeed;
                case CameraSpeed.SLOW:
                    return SlowSpeed;
                case CameraSpeed.MEDIUM:
                    return MediumSpeed;
                case CameraSpeed.QUICK:
                    return QuickSpeed;
                case CameraSpeed.HIGH:
                    return HighSpeed;
            }
            return 0;
        }

        /* pElapsedTime is the time elapsed between the last update and the current one */

        public override void Move (float pElapsedTime)
        {
            // Mouse scrolling and zoom run only while the cursor is over the render area. The keys
            // work regardless.
            if (CheckMouseInBrume(pElapsedTime))
            {
                CheckMousePos(pElapsedTime);
                CheckCenteredButton(pElapsedTime);
                CheckZoom(pElapsedTime);
            }
            if (BrumeKeyboard.IsPressed(BrumeKey.Up))
            {
                MoveUp(pElapsedTime, CameraSpeed.QUICK);
            }
            if (BrumeKeyboard.IsPressed(BrumeKey.Down))
            {
                MoveDown(pElapsedTime, CameraSpeed.QUICK);
            }
            if (BrumeKeyboard.IsPressed(BrumeKey.Right))
            {
                MoveRight(pElapsedTime, CameraSpeed.QUICK);
            }
            if (BrumeKeyboard.IsPressed(BrumeKey.Left))
            {
                MoveLeft(pElapsedTime, CameraSpeed.QUICK);
            }
            // The base Move runs after every movement request for this frame.
            base.Move(pElapsedTime);
        }

        private void CheckCenteredButton (float pElapsedTime)
        {
            /* If centered button is realsed, FirstClick is true. */

            if (!BrumeMouse.IsCenterButtonPressed())
            {
                // A release re-arms anchoring for the next press.
                FirstClick = true;
            }
            if (BrumeMouse.IsCenterButtonPressed())
            {
                /* test if the mouse goes up from initial position */

                if (!FirstClick)
                {
                    CameraSpeed lSpeed;
                    // A vertical offset under the slowest border moves nothing vertically, and the
                    // horizontal axis is still checked.
                    if (PosYAtClick - brume.WindowMouseY > TrackBallSlowestBorder)
                    {
                        if (PosYAtClick - brume.WindowMouseY > TrackBallHighBorder)
                            lSpeed = CameraSpeed.HIGH;
                        else if (PosYAtClick - brume.WindowMouseY > TrackBallQuickBorder)
                            lSpeed = CameraSpeed.QUICK;
                        else if (PosYAtClick - brume.WindowMouseY > TrackBallMediumBorder)
                            lSpeed = CameraSpeed.MEDIUM;
                        else if (PosYAtClick - brume.WindowMouseY > TrackBallSlowBorder)
                            lSpeed = CameraSpeed.SLOW;
                        else if (PosYAtClick - brume.WindowMouseY > TrackBallSlowestBorder)
                            lSpeed = CameraSpeed.SLOWEST;
                        else
                            return;
                        MoveUp(pElapsedTime, lSpeed);
                    }
                    // Window Y grows downward, so a negative offset means the cursor is below the
                    // anchor and the camera moves down. The vertical and horizontal checks can
                    // both fire in one frame.
                    if (PosYAtClick - brume.WindowMouseY < -TrackBallSlowestBorder)
                    {
                        if (PosYAtClick - brume.WindowMouseY < -TrackBallHighBorder)
                            lSpeed = CameraSpeed.HIGH;
                        else if (PosYAtClick - brume.WindowMouseY < -TrackBallQuickBorder)
                            lSpeed = CameraSpeed.QUICK;
                        else if (PosYAtClick - brume.WindowMouseY < -TrackBallMediumBorder)
                            lSpeed = CameraSpeed.MEDIUM;
                        else if (PosYAtClick - brume.WindowMouseY < -TrackBallSlowBorder)
                            lSpeed = CameraSpeed.SLOW;
                        else if (PosYAtClick - brume.WindowMouseY < -TrackBallSlowestBorder)
                            lSpeed = CameraSpeed.SLOWEST;
                        else
                            return;
                        MoveDown(pElapsedTime, lSpeed);
                    }
                    // Example: a drag 40 pixels to the right gives -40. That is not below -60 but
                    // is below -30, so MEDIUM is chosen and MoveRight runs.
                    if (PosXAtClick < brume.WindowMouseX)
                    {
                        if (PosXAtClick - brume.WindowMouseX < -TrackBallHighBorder)
                            lSpeed = CameraSpeed.HIGH;
                        else if (PosXAtClick - brume.WindowMouseX < -TrackBallQuickBorder)
                            lSpeed = CameraSpeed.QUICK;
                        else if (PosXAtClick - brume.WindowMouseX < -TrackBallMediumBorder)
                            lSpeed = CameraSpeed.MEDIUM;
                        else if (PosXAtClick - brume.WindowMouseX < -TrackBallSlowBorder)
                            lSpeed = CameraSpeed.SLOW;
                        else if (PosXAtClick - brume.WindowMouseX < -TrackBallSlowestBorder)
                            lSpeed = CameraSpeed.SLOWEST;
                        else
                            return;
                        MoveRight(pElapsedTime, lSpeed);
                    }
                    if (PosXAtClick > brume.WindowMouseX)
                    {
                        if (PosXAtClick - brume.WindowMouseX > TrackBallHighBorder)
                            lSpeed = CameraSpeed.HIGH;
                        else if (PosXAtClick - brume.WindowMouseX > TrackBallQuickBorder)
                            lSpeed = CameraSpeed.QUICK;
                        else if (PosXAtClick - brume.WindowMouseX > TrackBallMediumBorder)
                            lSpeed = CameraSpeed.MEDIUM;
                        else if (PosXAtClick - brume.WindowMouseX > TrackBallSlowBorder)
                            lSpeed = CameraSpeed.SLOW;
                        else if (PosXAtClick - brume.WindowMouseX > TrackBallSlowestBorder)
                            lSpeed = CameraSpeed.SLOWEST;
                        else
                            return;
                        MoveLeft(pElapsedTime, lSpeed);
                    }
                }
                /* Sets initial mouse position */

                if (FirstClick)
                {
                    // On the first pressed frame only the anchor is recorded; movement starts on
                    // the next frame. The font's messages are reset, and an "O" is drawn at the
                    // anchor's HUD position.
                    PosXAtClick = brume.WindowMouseX;
                    PosYAtClick = brume.WindowMouseY;
                    FirstClick = false;
                    brume.ArialFont.Reset();
                    brume.ArialFont.AddMsg(brume.HUDX(PosXAtClick), brume.HUDY(PosYAtClick), "O");
                }
            }
        }

        /// <summary>
        /// Each edge is tested independently, so in a corner the camera scrolls on both axes in the
        /// same frame.
        /// </summary>
        private void CheckMousePos (float pElapsedTime)
        {
            CameraSpeed lSpeed;
            /* VERTICAL */

            if (brume.WindowMouseY < SlowestBorder)
            {
                // Example: at Y = 22 the cursor is not under 15 or 20 but is under 25, so MEDIUM
                // is chosen.
                if (brume.WindowMouseY < HighBorder)
                    lSpeed = CameraSpeed.HIGH;
                else if (brume.WindowMouseY < QuickBorder)
                    lSpeed = CameraSpeed.QUICK;
                else if (brume.WindowMouseY < MediumBorder)
                    lSpeed = CameraSpeed.MEDIUM;
                else if (brume.WindowMouseY < SlowBorder)
                    lSpeed = CameraSpeed.SLOW;
                else if (brume.WindowMouseY < SlowestBorder)
                    lSpeed = CameraSpeed.SLOWEST;
                else
                    return;
                MoveUp(pElapsedTime, lSpeed);
            }
            // This is the distance from the bottom edge, using the render height.
            if (brume.BrumeHeight - brume.WindowMouseY < SlowestBorder)
            {
                if (brume.BrumeHeight - brume.WindowMouseY < HighBorder)
                    lSpeed = CameraSpeed.HIGH;
                else if (brume.BrumeHeight - brume.WindowMouseY < QuickBorder)
                    lSpeed = CameraSpeed.QUICK;
                else if (brume.BrumeHeight - brume.WindowMouseY < MediumBorder)
                    lSpeed = CameraSpeed.MEDIUM;
                else if (brume.BrumeHeight - brume.WindowMouseY < SlowBorder)
                    lSpeed = CameraSpeed.SLOW;
                else if (brume.BrumeHeight - brume.WindowMouseY < SlowestBorder)
                    lSpeed = CameraSpeed.SLOWEST;
                else
                    return;
                MoveDown(pElapsedTime, lSpeed);
            }
            /* HORIZONTAL */

            if (brume.BrumeWidth - brume.WindowMouseX < SlowestBorder)
            {
                if (brume.BrumeWidth - brume.WindowMouseX < HighBorder)
                    lSpeed = CameraSpeed.HIGH;
                else if (brume.BrumeWidth - brume.WindowMouseX < QuickBorder)
                    lSpeed = CameraSpeed.QUICK;
                else if (brume.BrumeWidth - brume.WindowMouseX < MediumBorder)
                    lSpeed = CameraSpeed.MEDIUM;
                else if (brume.BrumeWidth - brume.WindowMouseX < SlowBorder)
                    lSpeed = CameraSpeed.SLOW;
                else if (brume.BrumeWidth - brume.WindowMouseX < SlowestBorder)
                    lSpeed = CameraSpeed.SLOWEST;
                else
                    return;
                MoveRight(pElapsedTime, lSpeed);
            }
            if (brume.WindowMouseX < SlowestBorder)
            {
                if (brume.WindowMouseX < HighBorder)
                    lSpeed = CameraSpeed.HIGH;
                else if (brume.WindowMouseX < QuickBorder)
                    lSpeed = CameraSpeed.QUICK;
                else if (brume.WindowMouseX < MediumBorder)
                    lSpeed = CameraSpeed.MEDIUM;
                else if (brume.WindowMouseX < SlowBorder)
                    lSpeed = CameraSpeed.SLOW;
                else if (brume.WindowMouseX < SlowestBorder)
                    lSpeed = CameraSpeed.SLOWEST;
                else
                    return;
                MoveLeft(pElapsedTime, lSpeed);
            }
        }

        // this method was added to avoid glitch when tabs were pushed
        private bool CheckMouseInBrume (float pElapsedTime)
        {
            // In fullscreen mode the cursor always counts as inside.
            if (brume.InitStates.Mode == BrumeInitParams.MODE_FULLSCREEN)
                return true;
            // The screen cursor is compared with the window's Location and size, using fixed pixel
            // margins on each side.
            if (brume.ScreenMouseX >= brume.Location.X + 5)
                if (brume.ScreenMouseX < brume.Location.X + brume.BrumeWidth + 10)
                    if (brume.ScreenMouseY >= brume.Location.Y + 27)
                        if (brume.ScreenMouseY < brume.Location.Y + brume.BrumeHeight + 30)
                            return true;
            return false;
        }

        /// <summary>
        /// Each call moves the camera by elapsed × Dir × SpeedZoom, cuts the speed by 7% and spends
        /// one frame. Example: 0.05 becomes 0.0465 and then about 0.0432. After 70 frames about
        /// 0.6% of the speed is left.
        /// </summary>
        private void DecreaseSpeedMove (float pElapsedTime)
        {
            Pos += pElapsedTime*Dir*SpeedZoom;
            SpeedZoom -= SpeedZoom*7/100;
            Animtrame--;
        }

        /// <summary>
        /// Inside the open band 9 to 20, the flag is cleared and the current motion is left alone.
        /// </summary>
        private void DetectBorder (float pElapsedTime)
        {
            // A height of exactly 9 or 20 matches neither test, so BorderDetected keeps its
            // previous value.
            if (Pos.Y > 9 && Pos.Y < 20)
            {
                BorderDetected = false;
                return;
            }
            if (Pos.Y < 9 || Pos.Y > 20)
            {
                if (!BorderDetected)
                {
                    BorderDetected = true;
                    Animtrame = 10;
                    // A bounce replaces the wheel speed with a fixed 0.02 for 10 frames. With the
                    // constructor's downward Dir, positive speed lowers Y and negative speed
                    // raises it.
                    if (Pos.Y > 20)
                    {
                        SpeedZoom = 0.02f;
                        return;
                    }
                    if (Pos.Y < 9)
                    {
                        SpeedZoom = -0.02f;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// The wheel must move by more than 50 units in one frame. Zooming out is only allowed
        /// below Y 20, and zooming in only above Y 9. A new wheel step restarts the 70-frame
        /// animation.
        /// </summary>
        private void CheckZoom (float pElapsedTime)
        {
            if ((brume.MouseDeltaZ < -50) && (Pos.Y < 20))
            {
                // The speed grows with height. At Y = 10 it is 0.05 × 80 / 100 = 0.04; at Y = 20
                // it would be 0.045.
                SpeedZoom = -0.05f*(Pos.Y + 70)/100;
                Animtrame = ZoomAnimLenght;
            }
            else
                if ((brume.MouseDeltaZ > 50) && (Pos.Y > 9))
                {
                    SpeedZoom = 0.05f*(Pos.Y + 70)/100;
                    Animtrame = ZoomAnimLenght;
                }
            // The border check runs before each step, so a bounce overrides the wheel speed from
            // that frame on.
            if (Animtrame > 0)
            {
                DetectBorder(pElapsedTime);
                DecreaseSpeedMove(pElapsedTime);
            }
        }
    }
}

/*
 * Draws a HUD button as a textured square. When Update is called each frame, it swaps between the
 * normal and hover textures and raises Click on a left press over the button. Textures are found
 * by appending a state suffix to the base name given to the constructor.
 */
using System;
using System.Drawing;

using Brume;

namespace RTSEngine.GUI
{
    public class GuiButton
    {
        string _strTextureName;
        BrumeSquareTextured _objButton;
        bool _bIsPressed;

        public event EventHandler Click;

        public enum ButtonState
        {
            Default,
            Hover,
            Clicked
        }

        public GuiButton(string pTexture, System.Drawing.Rectangle pLocation)
        {
            _strTextureName = pTexture;
            _objButton = new BrumeSquareTextured(RTSEngineForm.Engine, "button");
            _objButton.RenderStates.Texture[0] = GetStateTexture(ButtonState.Default);
            _objButton.RenderStates.Perspective = BrumeRenderParams.PERSPECTIVE_HUD;
            _objButton.RenderStates.AlphaBlending = BrumeRenderParams.ALPHABLENDING_INVERTSOURCE;
            _objButton.RenderStates.AlphaTesting = BrumeRenderParams.ALPHATESTING_GREATHEREQUAL;
            _objButton.RenderStates.Lighted = false;
            _objButton.HasGlobalSize = false;
            _objButton.XSize = pLocation.Width;
            _objButton.YSize = pLocation.Height;

            // Pos holds the button's centre in HUD coordinates, which is what Update's hit test
            // relies on.
            _objButton.Pos.X = RTSEngineForm.Engine.HUDX(pLocation.X);
            _objButton.Pos.Y = RTSEngineForm.Engine.HUDY(pLocation.Y);
        }

        public void Update()
        {
            // The cursor must lie strictly inside the centred box. With Pos.X at 100 and XSize at
            // 40, only HUD x values between 80 and 120, both excluded, count as over the button.
            if (RTSEngineForm.Engine.HUDX(RTSEngineForm.Engine.WindowMouseX) < _objButton.Pos.X + _objButton.XSize / 2
                && RTSEngineForm.Engine.HUDX(RTSEngineForm.Engine.WindowMouseX) > _objButton.Pos.X - _objButton.XSize / 2
                && RTSEngineForm.Engine.HUDY(RTSEngineForm.Engine.WindowMouseY) < _objButton.Pos.Y + _objButton.YSize / 2
                && RTSEngineForm.Engine.HUDY(RTSEngineForm.Engine.WindowMouseY) > _objButton.Pos.Y - _objButton.YSize / 2)
                    MouseOnButton();
            else
                SetTexture(false);
        }

        private void MouseOnButton()
        {
            SetTexture(true);

            // _bIsPressed makes Click fire once per press rather than on every frame the button is
            // held. It is cleared only while the cursor is over the button.
            if (BrumeMouse.IsLeftButtonPressed() && !_bIsPressed)
            {                
                _bIsPressed = true;
                if (this.Click != null)
                {
                    this.Click(this, EventArgs.Empty);
                }
            }
            if(!BrumeMouse.IsLeftButtonPressed())
            {
                _bIsPressed = false;
            }
        }

        private void SetTexture(bool pHover)
        {
            if (pHover)
            {
                _objButton.RenderStates.Texture[0] = GetStateTexture(ButtonState.Hover);
            }
            else
            {
                _objButton.RenderStates.Texture[0] = GetStateTexture(ButtonState.Default);
            }
        }

        private BrumeTexture GetStateTexture(ButtonState pState)
        {
            string strTextureFileName = _strTextureName;

            // For a base name of "play", Default loads "playN.png" and Hover loads "playH.png".
            // Clicked adds no suffix and loads "play" itself.
            if (pState == ButtonState.Default)
            {
                strTextureFileName += "N.png";
            }
            else if (pState == ButtonState.Hover)
            {
                strTextureFileName += "H.png";
            }
            return RTSEngineForm.Engine.GetTexture(strTextureFileName);
        }
    }

}

/*
 * Declares the value types for a user interface layer: the kinds of control, the states a control
 * can be in, list box selection modes, and per-item records for combo boxes and list boxes.
 */
using System.Drawing;
using Microsoft.DirectX.Direct3D;

namespace Brume.Utils
{
    #region Useful Enumerations
    public enum ControlType
    {
        StaticText,
        Button,
        CheckBox,
        RadioButton,
        ComboBox,
        Slider,
        ListBox,
        EditBox,
        Scrollbar,
    }

    public enum ControlState
    {
        Normal,
        Disabled,
        Hidden,
        Focus,
        MouseOver,
        Pressed,
        /// <summary>
        /// With implicit numbering Normal is 0 and Pressed is 5, so LastState is 6, equal to the
        /// number of states declared before it.
        /// </summary>
        LastState
    }

    public enum ListBoxStyle
    {
        SingleSelection,
        Multiselection
    }
    #endregion

    #region Structures
    public struct ElementHolder
    {
        public ControlType ControlType;
        public uint ElementIndex;
        public Element Element;
    }

    public struct ComboBoxItem
    {
        public string ItemText;
        public object ItemData;
        public Rectangle ItemRect;
        public bool IsItemVisible;
    }

    /// <summary>
    /// Items are structs, so reading one into a local variable gives a copy; setting IsItemSelected
    /// on that copy changes nothing stored until it is written back.
    /// </summary>
    public struct ListBoxItem
    {
        public string ItemText;
        public object ItemData;
        public Rectangle ItemRect;
        public bool IsItemSelected;
    }
    #endregion
}

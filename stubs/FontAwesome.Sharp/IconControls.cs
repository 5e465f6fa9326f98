// Stand-in for FontAwesome.Sharp (icon font controls for WinForms), which the registry here does
// not serve: only the types and properties that 004's MainForm.Designer.cs sets. The icon font is
// not part of it, so no glyph is drawn: an IconButton shows its text and an IconPictureBox stays
// blank, both working as the Button and PictureBox they are.
using System.Drawing;
using System.Windows.Forms;

namespace FontAwesome.Sharp
{
    public enum IconChar
    {
        None,
        Search,
        ChevronDown,
        Bluetooth,
        TimesCircle,
        Usb,
        WindowMinimize,
        WindowClose
    }

    public enum IconFont
    {
        Auto
    }

    public class IconButton : Button
    {
        public IconChar IconChar { get; set; }
        public Color IconColor { get; set; }
        public IconFont IconFont { get; set; }
        public int IconSize { get; set; }
    }

    public class IconPictureBox : PictureBox
    {
        public IconChar IconChar { get; set; }
        public Color IconColor { get; set; }
        public IconFont IconFont { get; set; }
        public int IconSize { get; set; }
    }
}

// Stand-in for Infragistics.Win (the shared appearance object of the Infragistics controls).
namespace Infragistics.Win
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Look of a control; the controls copy its colours onto themselves when it is assigned.
    /// </summary>
    public class Appearance
    {
        private readonly FontData fontData = new FontData();

        public Color BackColor { get; set; }

        public Alpha BackColorAlpha { get; set; }

        public FontData FontData
        {
            get { return fontData; }
        }

        public Image ImageBackground { get; set; }

        public ImageBackgroundStretchMargins ImageBackgroundStretchMargins { get; set; }

        public ImageBackgroundStyle ImageBackgroundStyle { get; set; }

        public string TextHAlignAsString { get; set; }

        public string TextVAlignAsString { get; set; }

        /// <summary>
        /// Copies the colour, background image and font size of an appearance (if any) onto the
        /// control; returns the appearance, for the controls' Appearance setters.
        /// </summary>
        internal static Appearance ApplyTo(Appearance appearance, Control control)
        {
            if (appearance == null)
                return null;
            if (!appearance.BackColor.IsEmpty)
                control.BackColor = appearance.BackColor;
            else if (appearance.BackColorAlpha == Alpha.UseAlphaLevel || appearance.BackColorAlpha == Alpha.Transparent)
                control.BackColor = Color.Transparent;
            if (appearance.ImageBackground != null)
            {
                control.BackgroundImage = appearance.ImageBackground;
                control.BackgroundImageLayout = appearance.ImageBackgroundStyle == ImageBackgroundStyle.Stretched ? ImageLayout.Stretch
                    : appearance.ImageBackgroundStyle == ImageBackgroundStyle.Centered ? ImageLayout.Center : ImageLayout.Tile;
            }
            if (appearance.fontData.SizeInPoints > 0)
                control.Font = new Font(control.Font.FontFamily, appearance.fontData.SizeInPoints, control.Font.Style);
            return appearance;
        }

        /// <summary>
        /// The text alignment that TextHAlignAsString/TextVAlignAsString name (top left when unset).
        /// </summary>
        internal ContentAlignment TextAlign
        {
            get
            {
                string v = string.IsNullOrEmpty(TextVAlignAsString) ? "Top" : TextVAlignAsString;
                string h = string.IsNullOrEmpty(TextHAlignAsString) ? "Left" : TextHAlignAsString;
                return (ContentAlignment)Enum.Parse(typeof(ContentAlignment), v + h, true);
            }
        }
    }

    public class FontData
    {
        public float SizeInPoints { get; set; }
    }

    public enum Alpha
    {
        Default,
        Opaque,
        Transparent,
        UseAlphaLevel
    }

    public enum ImageBackgroundStyle
    {
        Default,
        Centered,
        Stretched,
        Tiled
    }

    /// <summary>
    /// Margins of a stretched background image that are not stretched.
    /// </summary>
    public class ImageBackgroundStretchMargins
    {
        public ImageBackgroundStretchMargins(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public int Left { get; private set; }

        public int Top { get; private set; }

        public int Right { get; private set; }

        public int Bottom { get; private set; }
    }
}

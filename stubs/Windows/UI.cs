// Stand-in for the UWP platform's colours and font weights (Windows.UI, Windows.UI.Text), with only what the app calls.
namespace Windows.UI
{
    public struct Color
    {
        /// <summary>
        /// A, R, G and B are properties in this stub, whereas UWP's Color exposes them as public
        /// fields.
        /// </summary>
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }

        public override string ToString()
        {
            return $"#{A:X2}{R:X2}{G:X2}{B:X2}";
        }
    }

    public static class Colors
    {
        public static Color LightSeaGreen => Color.FromArgb(0xFF, 0x20, 0xB2, 0xAA);
        public static Color DarkSeaGreen => Color.FromArgb(0xFF, 0x8F, 0xBC, 0x8F);
        public static Color DarkRed => Color.FromArgb(0xFF, 0x8B, 0x00, 0x00);
        public static Color DarkOrange => Color.FromArgb(0xFF, 0xFF, 0x8C, 0x00);
    }
}

namespace Windows.UI.Text
{
    public struct FontWeight
    {
        public ushort Weight { get; set; }
    }

    public static class FontWeights
    {
        public static FontWeight Bold => new FontWeight { Weight = 700 };
    }
}

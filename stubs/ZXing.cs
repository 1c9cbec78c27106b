// Stand-in for the ZXing Unity front (ZXing.BarcodeReader for Color32 pixels): hands the frame to ZXing.Net's BarcodeReaderGeneric.
namespace ZXing
{
    public class BarcodeReader : BarcodeReaderGeneric
    {
        /// <summary>Try the inverted image too (kept on Options; the base class's own property is marked obsolete).</summary>
        public new bool TryInverted
        {
            get { return Options.TryInverted; }
            set { Options.TryInverted = value; }
        }

        /// <summary>Decodes a frame given bottom row first (the engine's order); null when nothing is found.</summary>
        public Result Decode(UnityEngine.Color32[] pixels, int width, int height)
        {
            // Grey levels, rows flipped to top first.
            var luminance = new byte[width * height];
            for (int y = 0; y < height; y++)
            {
                int from = (height - 1 - y) * width;
                int to = y * width;
                for (int x = 0; x < width; x++)
                {
                    UnityEngine.Color32 c = pixels[from + x];
                    luminance[to + x] = (byte)((c.r * 299 + c.g * 587 + c.b * 114 + 500) / 1000);
                }
            }
            return Decode(new RGBLuminanceSource(luminance, width, height, RGBLuminanceSource.BitmapFormat.Gray8));
        }
    }
}

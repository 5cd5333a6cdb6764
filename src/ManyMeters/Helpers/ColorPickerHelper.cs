/*
 * Shows the Win32 color dialog from comdlg32 so a WPF color can be picked and returned.
 * ShowColorDialog packs the starting color into an RGB int and pins a static array of custom
 * colors for the native call. It then turns the dialog's result back into a Color.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Media;

namespace ManyMeters.Helpers
{
    public static class ColorPickerHelper
    {
        private const int CC_RGBINIT = 0x00000001;
        private const int CC_FULLOPEN = 0x00000002;

        [StructLayout(LayoutKind.Sequential)]
        private struct CHOOSECOLOR
        {
            public int lStructSize;
            public IntPtr hwndOwner;
            public IntPtr hInstance;
            public int rgbResult;
            public IntPtr lpCustColors;
            public int Flags;
            public IntPtr lCustData;
            public IntPtr lpfnHook;
            public IntPtr lpTemplateName;
        }

        [DllImport("comdlg32.dll", SetLastError = true)]
        private static extern bool ChooseColor([In, Out] ref CHOOSECOLOR lpcc);

        [DllImport("user32.dll")]
        private static extern IntPtr GetActiveWindow();

        /// <summary>
        /// Sixteen custom color slots shared by every call. The dialog reads and writes them, so
        /// user-defined swatches persist between calls for the life of the process.
        /// </summary>
        private static int[] _customColors = new int[16];
        private static readonly int ChooseColorSize = Marshal.SizeOf<CHOOSECOLOR>();

        public static bool ShowColorDialog(Color initialColor, out Color selectedColor)
        {
            selectedColor = initialColor;

            // Pinned so the address handed to the dialog stays valid while it writes into the
            // array. The finally block unpins it even if the call throws.
            var handle = GCHandle.Alloc(_customColors, GCHandleType.Pinned);
            try
            {
                var cc = new CHOOSECOLOR
                {
                    lStructSize = ChooseColorSize,
                    hwndOwner = GetActiveWindow(),
                    rgbResult = ColorToInt(initialColor),
                    lpCustColors = handle.AddrOfPinnedObject(),
                    Flags = CC_RGBINIT | CC_FULLOPEN
                };

                // False when the dialog is cancelled, and selectedColor then keeps initialColor.
                if (ChooseColor(ref cc))
                {
                    selectedColor = IntToColor(cc.rgbResult);
                    return true;
                }
                return false;
            }
            finally
            {
                handle.Free();
            }
        }

        private static int ColorToInt(Color color)
        {
            // Packs the color as 0x00BBGGRR and drops alpha. For example, R=255, G=128, B=0 gives
            // 0x0080FF.
            return color.R | (color.G << 8) | (color.B << 16);
        }

        private static Color IntToColor(int color)
        {
            byte r = (byte)(color & 0xFF);
            byte g = (byte)((color >> 8) & 0xFF);
            byte b = (byte)((color >> 16) & 0xFF);
            // FromRgb gives alpha 255, so a chosen color always comes back fully opaque.
            return Color.FromRgb(r, g, b);
        }
    }
}

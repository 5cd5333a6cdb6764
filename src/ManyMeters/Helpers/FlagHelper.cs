/*
 * Returns a frozen 24×16 light-gray rectangle for any non-empty country code and null for null or
 * empty; the code's value does not change the image.
 */
using System.Windows;
using System.Windows.Media;

namespace ManyMeters.Helpers;

/// <summary>
/// 言語選択用の国旗画像（国旗の絵は未収録のため灰色の仮画像）
/// </summary>
public static class FlagHelper
{
    public static DrawingImage? GetFlag(string countryCode)
    {
        if (string.IsNullOrEmpty(countryCode)) return null;

        var drawing = new GeometryDrawing(Brushes.LightGray, null, new RectangleGeometry(new Rect(0, 0, 24, 16)));
        var image = new DrawingImage(drawing);
        image.Freeze();
        return image;
    }
}

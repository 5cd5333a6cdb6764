/*
 * Contract for placing a count of equally sized meters: one method gives each meter's position and
 * the other the window size, both from the same inputs.
 */
using ManyMeters.Models;
using System.Collections.Generic;
using System.Windows;

namespace ManyMeters.Layouts;

public interface ILayoutEngine
{
    IReadOnlyList<Point> CalculatePositions(
        LayoutDirection direction,
        int columns,
        LayoutArrangement arrangement,
        int meterCount,
        double meterSize);

    Size CalculateWindowSize(
        LayoutDirection direction,
        int columns,
        LayoutArrangement arrangement,
        int meterCount,
        double meterSize);
}

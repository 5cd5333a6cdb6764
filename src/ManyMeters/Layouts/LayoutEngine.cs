/*
 * Computes where each meter goes and how big the window must be for a given meter count,
 * direction, arrangement and meter size. Both public methods dispatch on the arrangement to a
 * positions method and a matching size method. These repeat the same row or column walk, so they
 * must be changed together to keep every meter inside the window. Horizontal fills rows of up to
 * columns meters, and Vertical fills columns of up to columns meters. A short final row or column
 * is shifted to sit centered against the full ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ManyMeters.Models;

namespace ManyMeters.Layouts;

/// <summary>
/// レイアウト配置計算の実装
/// </summary>
public class LayoutEngine : ILayoutEngine
{
    /// <summary>
    /// メーターの配置位置を計算
    /// </summary>
    public IReadOnlyList<Point> CalculatePositions(
        LayoutDirection direction, 
        int columns, 
        LayoutArrangement arrangement, 
        int meterCount,
        double meterSize)
    {
        // Zero or negative counts return an empty list before any division by columns happens.
        if (meterCount <= 0)
        {
            return new List<Point>();
        }

        // Arrangement values outside the three listed fall back to Normal. CalculateWindowSize
        // uses the same fallback, so positions and size stay consistent.
        return arrangement switch
        {
            LayoutArrangement.Normal => CalculateNormalPositions(direction, columns, meterCount, meterSize),
            LayoutArrangement.Compact => CalculateCompactPositions(direction, columns, meterCount, meterSize),
            LayoutArrangement.Stacked => CalculateStackedPositions(direction, columns, meterCount, meterSize),
            _ => CalculateNormalPositions(direction, columns, meterCount, meterSize)
        };
    }

    /// <summary>
    /// ウィンドウサイズを計算
    /// </summary>
    public Size CalculateWindowSize(
        LayoutDirection direction, 
        int columns, 
        LayoutArrangement arrangement, 
        int meterCount,
        double meterSize)
    {
        if (meterCount <= 0)
        {
            // With no meters the window still reserves room for one meter.
            return new Size(meterSize, meterSize);
        }

        return arrangement switch
        {
            LayoutArrangement.Normal => CalculateNormalSize(direction, columns, meterCount, meterSize),
            LayoutArrangement.Compact => CalculateCompactSize(direction, columns, meterCount, meterSize),
            LayoutArrangement.Stacked => CalculateStackedSize(direction, columns, meterCount, meterSize),
            _ => CalculateNormalSize(direction, columns, meterCount, meterSize)
        };
    }

    // Normal: 標準配置（メーター間スペースなし、常時中央配置）
    private List<Point> CalculateNormalPositions(LayoutDirection direction, int columns, int meterCount, double meterSize)
    {
        var positions = new List<Point>(meterCount);

        // Here columns is the per-row limit and must be at least 1, since it is an integer
        // divisor. The row count is the ceiling of meterCount/columns, so 5 meters in 3 columns
        // give 2 rows.
        if (direction == LayoutDirection.Horizontal)
        {
            // 横方向優先: 行×列
            var rows = (meterCount + columns - 1) / columns;
            int count = 0;
            for (int row = 0; row < rows && count < meterCount; row++)
            {
                // Every row is full except possibly the last, which takes the remainder.
                int metersInRow = Math.Min(columns, meterCount - count);
                // Centers a short row by half the missing width. With columns=3, 2 meters and
                // meterSize=100 the offset is 50, so the meters sit at x=50 and x=150 under a full
                // row at 0, 100 and 200.
                double rowOffsetX = (columns - metersInRow) * meterSize / 2;

                for (int col = 0; col < metersInRow; col++)
                {
                    // Points step by exactly meterSize, so neighbors touch without gaps. The size
                    // methods add one meterSize past the last point, so each point acts as a
                    // meter's top-left corner.
                    positions.Add(new Point(
                        rowOffsetX + col * meterSize,
                        row * meterSize));
                    count++;
                }
            }
        }
        else
        {
            // 縦方向優先: 列×行
            var cols = (meterCount + columns - 1) / columns;
            // Mirrors the horizontal walk with axes swapped. Here columns limits meters per
            // column, cols counts columns, and a short last column is centered vertically.
            int count = 0;
            for (int col = 0; col < cols && count < meterCount; col++)
            {
                int metersInCol = Math.Min(columns, meterCount - count);
                double colOffsetY = (columns - metersInCol) * meterSize / 2;

                for (int row = 0; row < metersInCol; row++)
                {
                    positions.Add(new Point(
                        col * meterSize,
                        colOffsetY + row * meterSize));
                    count++;
                }
            }
        }

        return positions;
    }

    // Compact: コンパクト配置（メーター間にめり込み）
    private List<Point> CalculateCompactPositions(LayoutDirection direction, int columns, int meterCount, double meterSize)
    {
        var positions = new List<Point>(meterCount);
        // Each step is 85% of meterSize, so neighboring meters overlap by 15 units at meterSize
        // 100.
        const double spacingRatio = 0.85;

        if (direction == LayoutDirection.Horizontal)
        {
            var rows = (meterCount + columns - 1) / columns;
            int count = 0;
            for (int row = 0; row < rows && count < meterCount; row++)
            {
                int metersInRow = Math.Min(columns, meterCount - count);
                // Centering also uses the compressed step, so a row missing one meter shifts by
                // 42.5 at meterSize 100.
                double rowOffsetX = (columns - metersInRow) * meterSize * spacingRatio / 2;

                for (int col = 0; col < metersInRow; col++)
                {
                    positions.Add(new Point(
                        rowOffsetX + col * meterSize * spacingRatio,
                        row * meterSize * spacingRatio));
                    count++;
                }
            }
        }
        else
        {
            var cols = (meterCount + columns - 1) / columns;
            int count = 0;
            for (int col = 0; col < cols && count < meterCount; col++)
            {
                int metersInCol = Math.Min(columns, meterCount - count);
                double colOffsetY = (columns - metersInCol) * meterSize * spacingRatio / 2;

                for (int row = 0; row < metersInCol; row++)
                {
                    positions.Add(new Point(
                        col * meterSize * spacingRatio,
                        colOffsetY + row * meterSize * spacingRatio));
                    count++;
                }
            }
        }

        return positions;
    }

    // Stacked: 千鳥配置
    private List<Point> CalculateStackedPositions(LayoutDirection direction, int columns, int meterCount, double meterSize)
    {
        var positions = new List<Point>(meterCount);
        const double spacingRatio = 0.85;
        // Half a meter is the shift applied to odd rows or columns to stagger them against their
        // neighbors.
        var halfSize = meterSize / 2;

        if (direction == LayoutDirection.Horizontal)
        {
            var rows = (meterCount + columns - 1) / columns;
            int count = 0;
            for (int row = 0; row < rows && count < meterCount; row++)
            {
                int metersInRow = Math.Min(columns, meterCount - count);
                // 奇数行は半メーター右にオフセット
                double stackOffsetX = (row % 2 == 1) ? halfSize : 0;
                // Only the stacking axis is compressed. Within a row meters stay a full meterSize
                // apart, while rows move down by 0.85 meterSize. With columns=3, 5 meters and size
                // 100, the second row gets 50 of stagger plus 50 of centering, so it sits at
                // x=100, 200 and y=85.
                double rowOffsetX = (columns - metersInRow) * meterSize / 2;

                for (int col = 0; col < metersInRow; col++)
                {
                    positions.Add(new Point(
                        stackOffsetX + rowOffsetX + col * meterSize,
                        row * meterSize * spacingRatio));
                    count++;
                }
            }
        }
        else
        {
            var cols = (meterCount + columns - 1) / columns;
            int count = 0;
            for (int col = 0; col < cols && count < meterCount; col++)
            {
                int metersInCol = Math.Min(columns, meterCount - count);
                // 奇数列は半メーター下にオフセット
                double stackOffsetY = (col % 2 == 1) ? halfSize : 0;
                // Odd columns move down half a meter and columns advance by 0.85 meterSize. Meters
                // within a column stay a full meterSize apart.
                double colOffsetY = (columns - metersInCol) * meterSize / 2;

                for (int row = 0; row < metersInCol; row++)
                {
                    positions.Add(new Point(
                        col * meterSize * spacingRatio,
                        stackOffsetY + colOffsetY + row * meterSize));
                    count++;
                }
            }
        }

        return positions;
    }

    // ウィンドウサイズ計算メソッド
    private Size CalculateNormalSize(LayoutDirection direction, int columns, int meterCount, double meterSize)
    {
        if (direction == LayoutDirection.Horizontal)
        {
            var rows = (meterCount + columns - 1) / columns;
            double totalWidth = 0;

            int count = 0;
            for (int row = 0; row < rows && count < meterCount; row++)
            {
                int metersInRow = Math.Min(columns, meterCount - count);
                // This is the row's right edge, centering included. A 2-meter row in 3 columns at
                // size 100 reaches 50 + 200 = 250, and a full row reaches 300, so 5 meters need
                // 300 by 200. A single meter in 3 columns gives a width of 200.
                double rowWidth = (columns - metersInRow) * meterSize / 2 + metersInRow * meterSize;

                totalWidth = Math.Max(totalWidth, rowWidth);
                count += metersInRow;
            }

            return new Size(totalWidth, rows * meterSize);
        }
        else
        {
            var cols = (meterCount + columns - 1) / columns;
            double totalHeight = 0;

            int count = 0;
            for (int col = 0; col < cols && count < meterCount; col++)
            {
                int metersInCol = Math.Min(columns, meterCount - count);
                // Same rule along Y, and the width is one meterSize per column.
                double colHeight = (columns - metersInCol) * meterSize / 2 + metersInCol * meterSize;

                totalHeight = Math.Max(totalHeight, colHeight);
                count += metersInCol;
            }

            return new Size(cols * meterSize, totalHeight);
        }
    }

    private Size CalculateCompactSize(LayoutDirection direction, int columns, int meterCount, double meterSize)
    {
        const double spacingRatio = 0.85;

        if (direction == LayoutDirection.Horizontal)
        {
            var rows = (meterCount + columns - 1) / columns;
            double totalWidth = 0;

            int count = 0;
            for (int row = 0; row < rows && count < meterCount; row++)
            {
                int metersInRow = Math.Min(columns, meterCount - count);
                // Counts the compressed steps between meters plus one full meter for the last. At
                // columns=3 and size 100, a full row is 2*85 + 100 = 270 and a 2-meter row is 42.5
                // + 85 + 100 = 227.5.
                double rowWidth = (columns - metersInRow) * meterSize * spacingRatio / 2 + (metersInRow - 1) * meterSize * spacingRatio + meterSize;

                totalWidth = Math.Max(totalWidth, rowWidth);
                count += metersInRow;
            }

            // Each extra row adds 85 at size 100 plus one full meter, so 2 rows need 185.
            var totalHeight = (rows - 1) * meterSize * spacingRatio + meterSize;
            return new Size(totalWidth, totalHeight);
        }
        else
        {
            var cols = (meterCount + columns - 1) / columns;
            double totalHeight = 0;

            int count = 0;
            for (int col = 0; col < cols && count < meterCount; col++)
            {
                int metersInCol = Math.Min(columns, meterCount - count);
                double colHeight = (columns - metersInCol) * meterSize * spacingRatio / 2 + (metersInCol - 1) * meterSize * spacingRatio + meterSize;

                totalHeight = Math.Max(totalHeight, colHeight);
                count += metersInCol;
            }

            var totalWidth = (cols - 1) * meterSize * spacingRatio + meterSize;
            return new Size(totalWidth, totalHeight);
        }
    }

    private Size CalculateStackedSize(LayoutDirection direction, int columns, int meterCount, double meterSize)
    {
        const double spacingRatio = 0.85;
        var halfSize = meterSize / 2;

        if (direction == LayoutDirection.Horizontal)
        {
            var rows = (meterCount + columns - 1) / columns;
            double totalWidth = 0;

            int count = 0;
            for (int row = 0; row < rows && count < meterCount; row++)
            {
                int metersInRow = Math.Min(columns, meterCount - count);
                // 千鳥のオフセットを加算
                double stackOffsetX = (row % 2 == 1) ? halfSize : 0;
                double rowOffsetX = (columns - metersInRow) * meterSize / 2;
                // Adds the stagger so shifted odd rows still fit. For 5 meters in 3 columns at
                // size 100 both rows reach 300, while a full odd row would reach 350.
                double rowWidth = stackOffsetX + rowOffsetX + metersInRow * meterSize;

                totalWidth = Math.Max(totalWidth, rowWidth);
                count += metersInRow;
            }

            var totalHeight = (rows - 1) * meterSize * spacingRatio + meterSize;
            return new Size(totalWidth, totalHeight);
        }
        else
        {
            var cols = (meterCount + columns - 1) / columns;
            double totalHeight = 0;

            int count = 0;
            for (int col = 0; col < cols && count < meterCount; col++)
            {
                int metersInCol = Math.Min(columns, meterCount - count);
                double stackOffsetY = (col % 2 == 1) ? halfSize : 0;
                double colOffsetY = (columns - metersInCol) * meterSize / 2;
                double colHeight = stackOffsetY + colOffsetY + metersInCol * meterSize;

                totalHeight = Math.Max(totalHeight, colHeight);
                count += metersInCol;
            }

            // Width follows the compressed column step, and height comes from the tallest column
            // including its stagger.
            var totalWidth = (cols - 1) * meterSize * spacingRatio + meterSize;
            return new Size(totalWidth, totalHeight);
        }
    }
}

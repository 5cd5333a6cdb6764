/*
 * Builds vector decorations in code for a pressure-style scale and for holographic, neural, Tron
 * and hyperspeed dial faces. Each Apply…Configuration method copies colors from a
 * MeterConfiguration onto named brushes and elements, calls Draw… helpers that clear a canvas and
 * refill it with ticks, rings, grids or nodes, and ends by calling UpdateProgressArcs with
 * _targetValue. The scale helpers share one geometry: shapes are placed around the point (50,50),
 * and a 0–100 value maps linearly onto the sweep from NeedleStartAngle to NeedleEndAngle. Because
 * every Draw… method clears its canvas first, repeated calls replace the shapes rather than
 * stacking duplicates.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using ManyMeters.Models;

namespace ManyMeters.Controls;

public partial class MeterControl : UserControl
{
    /// <summary>
    /// Draws the pressure dial: a two-part arc split at the red zone, 11 numbered major ticks, and
    /// minor ticks at every 2 units between them.
    /// </summary>
    private void DrawPressureScale(MeterConfiguration config)
    {
        // Clearing first lets this run again on a configuration change without leaving old ticks
        // and labels behind.
        PressureScaleCanvas.Children.Clear();

        // RedZone is read as a position on the 0–100 scale, both for the arc split and for the
        // per-tick color test.
        int redZone = config.RedZone;
        // Sweep in degrees; for example a start of -135 and an end of 135 give 270, so each scale
        // unit is 2.7 degrees.
        double totalScaleAngle = config.NeedleEndAngle - config.NeedleStartAngle;
        double startAngle = config.NeedleStartAngle;

        // Draw main arc (normal portion: 0 to red zone threshold)
        var whiteColor = Color.FromRgb(26, 20, 8);
        var redColor = config.ScaleRed;
        
        // The first arc runs from the start to the red-zone fraction of the sweep; with RedZone 80
        // and a 270-degree sweep it ends 216 degrees past the start, where the thicker red arc
        // begins.
        AddArcToCanvas(PressureScaleCanvas, startAngle, 
            startAngle + (redZone / 100.0) * totalScaleAngle, 37, whiteColor, 0.8);
        AddArcToCanvas(PressureScaleCanvas, startAngle + (redZone / 100.0) * totalScaleAngle, 
            startAngle + totalScaleAngle, 37, redColor, 1.6);

        // Major tick marks (11 marks: 0, 10, 20, 30, ..., 100)
        for (int i = 0; i <= 10; i++)
        {
            double value = i * 10;
            // A tick at exactly the red-zone value is already drawn red, since the test is >=.
            var color = value >= redZone ? redColor : whiteColor;
            
            // Draw tick mark
            var tick = new Rectangle
            {
                Width = 1.2,
                Height = 5,
                Fill = new SolidColorBrush(color)
            };
            
            var tickTransform = new TransformGroup();
            // Centers the 1.2-wide rectangle on x=0 and lifts it to span radius 34 to 39 above the
            // origin, so the rotation below pivots it around the dial center.
            tickTransform.Children.Add(new TranslateTransform(-tick.Width / 2, -39));
            // The rotation is applied before the final shift, so it turns the tick about the
            // origin; an angle of 0 points straight up and positive angles go clockwise.
            tickTransform.Children.Add(new RotateTransform(startAngle + (value / 100.0) * totalScaleAngle));
            // Moves the rotated tick so the pivot lands at (50,50).
            tickTransform.Children.Add(new TranslateTransform(50, 50));
            tick.RenderTransform = tickTransform;
            
            PressureScaleCanvas.Children.Add(tick);

            // Draw number
            var text = new TextBlock
            {
                Text = ((int)value).ToString(),
                Foreground = new SolidColorBrush(color),
                FontSize = 5.2,
                FontFamily = new FontFamily("Georgia, serif"),
                FontWeight = FontWeights.Bold
            };
            
            // Position text at radius 30
            double textRadius = 30;
            // Uses the same angle as the tick above so the label lines up with it.
            double textAngle = startAngle + (value / 100.0) * totalScaleAngle;
            double textAngleRad = textAngle * Math.PI / 180.0;
            
            // Sine for x and negative cosine for y match the RotateTransform convention (0 is up,
            // clockwise positive); subtracting 1.5 per character roughly centers the label. With a
            // start of -135 and an end of 135, value 50 gives angle 0, so x = 50 - 2*1.5 = 47.
            double textX = Math.Sin(textAngleRad) * textRadius + 50 - (text.Text.Length * 1.5);
            // Subtracting 2.6, half the 5.2 font size, shifts the label up so it sits roughly
            // centered on the radius-30 point; for angle 0 this gives y = -30 + 50 - 2.6 = 17.4.
            double textY = -Math.Cos(textAngleRad) * textRadius + 50 - 2.6;
            
            Canvas.SetLeft(text, textX);
            Canvas.SetTop(text, textY);
            PressureScaleCanvas.Children.Add(text);
        }

        // Minor tick marks
        for (int i = 0; i <= 50; i++)
        {
            // Values run 0, 2, 4, … 100 in steps of 2.
            double value = i * 2;
            // Skip if it would overlap with a major tick
            if (i % 5 == 0) continue;
            
            // Of the 51 positions, the 11 where i % 5 == 0 (multiples of 10) were skipped, leaving
            // 40 minor ticks. These are always the same fixed color and ignore the red zone.
            var tick = new Rectangle
            {
                Width = 0.4,
                Height = 2.2,
                Fill = new SolidColorBrush(Color.FromRgb(58, 42, 8)),
                Opacity = 0.7
            };
            
            var tickTransform = new TransformGroup();
            // Same transform chain as the major ticks; the 2.2-high rectangle spans radius 36.8 to
            // 39, so it hangs from the same outer edge.
            tickTransform.Children.Add(new TranslateTransform(-tick.Width / 2, -39));
            tickTransform.Children.Add(new RotateTransform(startAngle + (value / 100.0) * totalScaleAngle));
            tickTransform.Children.Add(new TranslateTransform(50, 50));
            tick.RenderTransform = tickTransform;
            
            PressureScaleCanvas.Children.Add(tick);
        }
    }

    /// <summary>
    /// Colors the holographic design from the configuration, redraws its hexagons and scale, and
    /// then refreshes the progress arc.
    /// </summary>
    private void ApplyHolographicConfiguration(MeterConfiguration config)
    {
        Color modeColor = config.ModeColor;
        Color needleColor = config.NeedleColor;

        // Background flash
        HoloGradientCenter.Color = Color.FromArgb(140, config.BackgroundInside.R, config.BackgroundInside.G, config.BackgroundInside.B);
        // Only the RGB channels of the configured backgrounds are used; the alpha is replaced by
        // fixed 140 for the center and 242 for the edge.
        HoloGradientEdge.Color = Color.FromArgb(242, config.BackgroundOutside.R, config.BackgroundOutside.G, config.BackgroundOutside.B);

        // Needle
        HoloNeedleGradient1.Color = LightenColor(needleColor, 85);
        HoloNeedleGradient2.Color = needleColor;
        // The first shadow uses the same LightenColor(needleColor, 85) result as the gradient
        // highlight, at alpha 0x88; the second uses the plain needle color at alpha 0x55.
        Color shadowColor = LightenColor(needleColor, 85);
        HolographicNeedleShadow1.Fill = new SolidColorBrush(Color.FromArgb(0x88, shadowColor.R, shadowColor.G, shadowColor.B));
        HolographicNeedleShadow2.Fill = new SolidColorBrush(Color.FromArgb(0x55, needleColor.R, needleColor.G, needleColor.B));
        // Both shadow canvases follow the single NeedleShadow flag; Collapsed also removes them
        // from layout.
        HolographicShadowCanvas1.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
        HolographicShadowCanvas2.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
        // Called after the shadow fills are set, with the design type, the second shadow canvas,
        // the main needle and both shadow shapes.
        NormalizeShadowsToNeedle(MeterDesignType.Holographic, HolographicShadowCanvas2, HolographicNeedleMain,
            HolographicNeedleShadow1, HolographicNeedleShadow2, config.NeedleColor);

        // Shaft
        HoloShaftFill.Color = needleColor;
        HoloShaftStroke.Color = LightenColor(needleColor, 85);

        // Text colors
        HolographicModeText.Foreground = new SolidColorBrush(modeColor);
        // The value text uses the same lightened needle color as the needle highlight, while the
        // mode text uses ModeColor.
        HolographicValueText.Foreground = new SolidColorBrush(LightenColor(needleColor, 85));

        // Progress arc color
        HolographicProgressArcStroke.Color = config.ArcColor;

        // Hexagons color
        DrawHoloHexagons(modeColor);

        // Redraw scale with config colors
        DrawHolographicScale(config);

        // Update progress arc (ensure it reflects the latest display value and config)
        UpdateProgressArcs(config, _targetValue);
    }

    /// <summary>
    /// Draws four concentric hexagon outlines of radius 42, 34, 26 and 18 around (50,50).
    /// </summary>
    private void DrawHoloHexagons(Color color)
    {
        HoloHexCanvas.Children.Clear();
        double[] radii = new double[] { 42, 34, 26, 18 };
        for (int i = 0; i < radii.Length; i++)
        {
            double r = radii[i];
            var points = new System.Windows.Media.PointCollection();
            for (int j = 0; j < 6; j++)
            {
                // Vertices sit at -30, 30, 90, 150, 210 and 270 degrees; since y grows downward,
                // 90 is the bottom and 270 the top, so each hexagon has a point at top and bottom.
                double angle = (j * 60 - 30) * Math.PI / 180.0;
                double x = 50 + Math.Cos(angle) * r;
                double y = 50 + Math.Sin(angle) * r;
                points.Add(new System.Windows.Point(x, y));
            }
            // A Polygon closes itself from the last vertex back to the first, so six points are
            // enough. Opacity rises 0.3, 0.4, 0.5, 0.6 from the outer ring inward.
            var polygon = new System.Windows.Shapes.Polygon
            {
                Points = points,
                Stroke = new SolidColorBrush(color),
                StrokeThickness = 0.3,
                Fill = null,
                Opacity = 0.3 + i * 0.1
            };
            HoloHexCanvas.Children.Add(polygon);
        }
    }

    /// <summary>
    /// Draws 21 ticks every 5 units, with larger, more opaque major ticks at 0, 20, 40, 60, 80 and
    /// 100.
    /// </summary>
    private void DrawHolographicScale(MeterConfiguration config)
    {
        HolographicScaleCanvas.Children.Clear();

        int redZone = config.RedZone;
        double totalScaleAngle = config.NeedleEndAngle - config.NeedleStartAngle;
        double startAngle = config.NeedleStartAngle;
        Color modeColor = config.ModeColor;

        // Holographic style scale
        for (double i = 0; i <= 100; i += 5)
        {
            // The loop counter is a double, but its values are whole multiples of 5, so the modulo
            // test against 20 gives exact results.
            bool isMajor = (i % 20 == 0);
            var color = i >= redZone ? config.ScaleRed : modeColor;

            var tick = new Rectangle
            {
                Width = isMajor ? 0.6 : 0.3,
                Height = isMajor ? 5 : 2,
                Fill = new SolidColorBrush(color),
                Opacity = isMajor ? 0.95 : 0.5
            };

            var tickTransform = new TransformGroup();
            // The ticks reach out to radius 42: a major tick spans 37 to 42 and a minor tick spans
            // 40 to 42.
            tickTransform.Children.Add(new TranslateTransform(-tick.Width / 2, -42.0));
            tickTransform.Children.Add(new RotateTransform(startAngle + (i / 100.0) * totalScaleAngle));
            tickTransform.Children.Add(new TranslateTransform(50, 50));
            tick.RenderTransform = tickTransform;

            HolographicScaleCanvas.Children.Add(tick);
        }
    }

    /// <summary>
    /// Colors the neural design from the configuration, redraws its node network and scale, and
    /// then refreshes the progress arc.
    /// </summary>
    private void ApplyNeuralConfiguration(MeterConfiguration config)
    {
        Color backgroundInsideColor = config.BackgroundInside;
        Color backgroundOutsideColor = config.BackgroundOutside;
        Color needleBaseColor = config.NeedleColor;
        Color modeColor = config.ModeColor;

        // Background flash
        NeuralGradientCenter.Color = backgroundInsideColor;
        NeuralGradientEdge.Color = backgroundOutsideColor;

        // Needle
        NeuralNeedleGradient1.Color = LightenColor(needleBaseColor, 102);
        NeuralNeedleGradient2.Color = needleBaseColor;
        // As in the holographic design, the first shadow reuses the lightened highlight color at
        // alpha 0x88 and the second uses the base needle color at alpha 0x55; here the amount
        // passed to LightenColor is 102.
        Color shadowColor = LightenColor(needleBaseColor, 102);
        NeuralNeedleShadow1.Fill = new SolidColorBrush(Color.FromArgb(0x88, shadowColor.R, shadowColor.G, shadowColor.B));
        NeuralNeedleShadow2.Fill = new SolidColorBrush(Color.FromArgb(0x55, needleBaseColor.R, needleBaseColor.G, needleBaseColor.B));
        NeuralShadowCanvas1.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
        NeuralShadowCanvas2.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
        NormalizeShadowsToNeedle(MeterDesignType.Neural, NeuralShadowCanvas2, NeuralNeedleMain,
            NeuralNeedleShadow1, NeuralNeedleShadow2, config.NeedleColor);

        // Shaft
        NeuralShaftFill.Color = backgroundInsideColor;
        NeuralShaftStroke.Color = modeColor;

        // Text colors
        NeuralModeText.Foreground = new SolidColorBrush(modeColor);
        NeuralValueText.Foreground = new SolidColorBrush(Colors.White);

        // Progress arc
        NeuralProgressArcGradient1.Color = DarkenColor(config.ArcColor, 68);
        NeuralProgressArcGradient2.Color = config.ArcColor;

        // Nodes and scale
        DrawNeuralNodes(needleBaseColor, modeColor);
        DrawNeuralScale(config);

        // Update progress arc (so updated display value and colors apply)
        UpdateProgressArcs(config, _targetValue);
    }

    /// <summary>
    /// Draws the network from the static NeuralEdges and NeuralNodePositions tables: lines first,
    /// nodes after.
    /// </summary>
    private void DrawNeuralNodes(Color baseColor, Color activeColor)
    {
        NeuralNodesCanvas.Children.Clear();

        // Draw connections
        foreach (var edge in NeuralEdges)
        {
            // Each edge holds two indexes into NeuralNodePositions; an index outside that array
            // would throw here.
            var pos1 = NeuralNodePositions[edge[0]];
            var pos2 = NeuralNodePositions[edge[1]];

            var line = new Line
            {
                X1 = pos1.X,
                Y1 = pos1.Y,
                X2 = pos2.X,
                Y2 = pos2.Y,
                Stroke = new SolidColorBrush(baseColor),
                StrokeThickness = 0.2,
                Opacity = 0.4
            };
            // All connection lines are added before any node, so with equal ZIndex the nodes
            // render on top of the lines.
            NeuralNodesCanvas.Children.Add(line);
        }

        // Draw nodes
        for (int i = 0; i < NeuralNodePositions.Length; i++)
        {
            var (x, y) = NeuralNodePositions[i];
            // Every third node (indexes 0, 3, 6, …) is a main node: it is twice as large, drawn in
            // the active color and given a glow.
            bool isMain = (i % 3 == 0);
            double size = isMain ? 2.4 : 1.2;

            var node = new Ellipse
            {
                Width = size,
                Height = size,
                Fill = new SolidColorBrush(isMain ? activeColor : baseColor),
                Opacity = isMain ? 0.95 : 0.5
            };
            
            if (isMain)
            {
                // ShadowDepth 0 keeps the shadow centered under the node, so it shows as a glow
                // with a 3-unit blur.
                node.Effect = new System.Windows.Media.Effects.DropShadowEffect
                {
                    Color = activeColor,
                    BlurRadius = 3,
                    ShadowDepth = 0,
                    Opacity = 0.8
                };
            }

            // Offsetting by half the size centers the circle on the table position; a main node at
            // (30,40) gets its top-left at (28.8,38.8).
            Canvas.SetLeft(node, x - size / 2);
            Canvas.SetTop(node, y - size / 2);
            NeuralNodesCanvas.Children.Add(node);
        }
    }

    /// <summary>
    /// Draws 16 evenly spaced ticks, dividing the 0–100 range into 15 steps.
    /// </summary>
    private void DrawNeuralScale(MeterConfiguration config)
    {
        NeuralScaleCanvas.Children.Clear();

        int redZone = config.RedZone;
        double totalScaleAngle = config.NeedleEndAngle - config.NeedleStartAngle;
        double startAngle = config.NeedleStartAngle;

        // Neural-style scale
        for (int i = 0; i <= 15; i++)
        {
            // Values are fractional, such as 6.67 and 13.33; with RedZone 80, i = 12 gives exactly
            // 80.0 and is the first red tick.
            double value = i * 100.0 / 15;
            var color = value >= redZone ? config.ScaleRed : config.ModeColor;

            var tick = new Rectangle
            {
                Width = 0.4,
                Height = 3,
                Fill = new SolidColorBrush(color),
                Opacity = 0.7
            };

            var tickTransform = new TransformGroup();
            // The ticks span radius 40 to 43, the farthest out of these scales.
            tickTransform.Children.Add(new TranslateTransform(-tick.Width / 2, -43));
            tickTransform.Children.Add(new RotateTransform(startAngle + (value / 100.0) * totalScaleAngle));
            tickTransform.Children.Add(new TranslateTransform(50, 50));
            tick.RenderTransform = tickTransform;

            NeuralScaleCanvas.Children.Add(tick);
        }
    }

    /// <summary>
    /// Colors the Tron design, redraws its grid, corner dots and scale, then calls
    /// InitializeBackgroundArcs and finally UpdateProgressArcs.
    /// </summary>
    private void ApplyTronConfiguration(MeterConfiguration config)
    {
        Color backgroundInsideColor = config.BackgroundInside;
        Color backgroundOutsideColor = config.BackgroundOutside;
        Color modeColor = config.ModeColor;
        Color needleBaseColor = config.NeedleColor;

        // Background & frame
        TronGradientTop.Color = backgroundInsideColor;
        TronGradientBottom.Color = backgroundOutsideColor;
        TronOuterStroke.Color = modeColor;
        // The inner frame stroke is ModeColor passed to DarkenColor with 85; the outer stroke uses
        // ModeColor unchanged.
        TronInnerStroke.Color = DarkenColor(modeColor, 85);

        // Needle colors
        TronNeedleGradient1.Color = needleBaseColor;
        TronNeedleGradient2.Color = DarkenColor(needleBaseColor, 85);
        // Unlike the other designs, both Tron shadows use the base needle color, at lower alphas
        // 0x55 and 0x33.
        TronNeedleShadow1.Fill = new SolidColorBrush(Color.FromArgb(0x55, needleBaseColor.R, needleBaseColor.G, needleBaseColor.B));
        TronNeedleShadow2.Fill = new SolidColorBrush(Color.FromArgb(0x33, needleBaseColor.R, needleBaseColor.G, needleBaseColor.B));
        TronShadowCanvas1.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
        TronShadowCanvas2.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
        NormalizeShadowsToNeedle(MeterDesignType.Tron, TronShadowCanvas2, TronNeedleMain,
            TronNeedleShadow1, TronNeedleShadow2, config.NeedleColor);
        // The shaft inverts the needle gradient's ends: the darkened color fills and the base
        // color strokes.
        TronShaftFill.Color = DarkenColor(needleBaseColor, 85);
        TronShaftStroke.Color = needleBaseColor;

        // Text colors
        TronModeText.Foreground = new SolidColorBrush(modeColor);
        TronValueText.Foreground = new SolidColorBrush(modeColor);

        // Progress arc
        TronProgressArcBgStroke.Color = DarkenColor(config.ArcColor, 85);
        TronProgressArcGradient1.Color = config.ArcColor;
        // The arc gradient ends in the needle color rather than a second shade of ArcColor.
        TronProgressArcGradient2.Color = needleBaseColor;

        // Grid, corners, and scale
        DrawTronGrid(modeColor);
        DrawTronCorners(needleBaseColor);
        DrawTronScale(config);

        // Initialize geometric background progress arcs
        InitializeBackgroundArcs(config);

        // Update progress arc
        UpdateProgressArcs(config, _targetValue);
    }

    private void DrawTronGrid(Color color)
    {
        TronGridCanvas.Children.Clear();

        // Vertical lines (6 units apart)
        for (int x = 0; x <= 92; x += 6)
        {
            var line = new Line
            {
                X1 = x,
                Y1 = 0,
                X2 = x,
                Y2 = 92,
                Stroke = new SolidColorBrush(color),
                StrokeThickness = 0.15,
                Opacity = 0.4
            };
            TronGridCanvas.Children.Add(line);
        }

        // Horizontal lines
        for (int y = 0; y <= 92; y += 6)
        {
            var line = new Line
            {
                X1 = 0,
                Y1 = y,
                X2 = 92,
                Y2 = y,
                Stroke = new SolidColorBrush(color),
                StrokeThickness = 0.15,
                Opacity = 0.4
            };
            TronGridCanvas.Children.Add(line);
        }

        // Emphasized horizontal lines
        foreach (int y in new[] { 20, 35, 50, 65, 80 })
        {
            var line = new Line
            {
                X1 = 0,
                Y1 = y,
                X2 = 92,
                Y2 = y,
                Stroke = new SolidColorBrush(color),
                StrokeThickness = 0.2,
                Opacity = 0.35
            };
            TronGridCanvas.Children.Add(line);
        }
    }

    /// <summary>
    /// Places four glowing 2-by-2 dots at radius 44 on the diagonals around (50,50).
    /// </summary>
    private void DrawTronCorners(Color color)
    {
        TronCornersCanvas.Children.Clear();

        double[] angles = { 45, 135, 225, 315 }; // Bottom-right, bottom-left, top-left, top-right

        foreach (var angle in angles)
        {
            double angleRad = angle * Math.PI / 180;
            // For 45 degrees, cos and sin are both about 0.707, so the dot center is about (81.1,
            // 81.1); since y grows downward, this is the bottom-right, as the angle list notes.
            double x = 50 + Math.Cos(angleRad) * 44;
            double y = 50 + Math.Sin(angleRad) * 44;

            var dot = new Ellipse
            {
                Width = 2,
                Height = 2,
                Fill = new SolidColorBrush(color),
                Effect = new System.Windows.Media.Effects.DropShadowEffect
                {
                    Color = color,
                    BlurRadius = 3,
                    ShadowDepth = 0,
                    Opacity = 0.8
                }
            };

            // Subtracting 1, half the dot size, centers each dot on its computed point.
            Canvas.SetLeft(dot, x - 1);
            Canvas.SetTop(dot, y - 1);
            TronCornersCanvas.Children.Add(dot);
        }
    }

    /// <summary>
    /// Draws 21 ticks every 5 units, major every fourth tick (0, 20, … 100); this scale reads no
    /// RedZone, so no tick turns red.
    /// </summary>
    private void DrawTronScale(MeterConfiguration config)
    {
        TronScaleCanvas.Children.Clear();

        double totalScaleAngle = config.NeedleEndAngle - config.NeedleStartAngle;
        double startAngle = config.NeedleStartAngle;
        Color modeColor = config.ModeColor;

        // Tron-style scale
        for (int i = 0; i <= 20; i++)
        {
            double value = i * 5;
            bool isMajor = (i % 4 == 0);

            var tick = new Rectangle
            {
                Width = isMajor ? 0.7 : 0.3,
                Height = isMajor ? 5 : 2,
                Fill = new SolidColorBrush(isMajor ? modeColor : DarkenColor(modeColor, 51))
            };

            var tickTransform = new TransformGroup();
            tickTransform.Children.Add(new TranslateTransform(-tick.Width / 2, -42));
            tickTransform.Children.Add(new RotateTransform(startAngle + (value / 100.0) * totalScaleAngle));
            tickTransform.Children.Add(new TranslateTransform(50, 50));
            tick.RenderTransform = tickTransform;

            TronScaleCanvas.Children.Add(tick);
        }
    }

    /// <summary>
    /// Colors the hyperspeed design, redraws its rings, streaks and scale, then refreshes the
    /// progress arc.
    /// </summary>
    private void ApplyHyperspeedConfiguration(MeterConfiguration config)
    {
        Color backgroundInsideColor = config.BackgroundInside;
        Color backgroundOutsideColor = config.BackgroundOutside;
        Color needleBaseColor = config.NeedleColor;
        Color modeColor = config.ModeColor;

        // Background
        HyperGradientCenter.Color = backgroundInsideColor;
        // The middle gradient stop comes from the inner background color passed to DarkenColor
        // with 16, rather than from a separate setting.
        HyperGradientMid.Color = DarkenColor(backgroundInsideColor, 16);
        HyperGradientEdge.Color = backgroundOutsideColor;

        // Outer ring
        HyperOuterRing.Color = needleBaseColor;

        // Needle colors
        HyperNeedleGradient1.Color = Colors.White;
        HyperNeedleGradient2.Color = needleBaseColor;
        HyperNeedleGradient3.Color = modeColor;
        // Both shadows are fixed white at alphas 0x88 and 0x55 and do not follow the needle color,
        // although the needle color is still passed to NormalizeShadowsToNeedle below.
        HyperspeedNeedleShadow1.Fill = new SolidColorBrush(Color.FromArgb(0x88, 0xFF, 0xFF, 0xFF));
        HyperspeedNeedleShadow2.Fill = new SolidColorBrush(Color.FromArgb(0x55, 0xFF, 0xFF, 0xFF));
        HyperspeedShadowCanvas1.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
        HyperspeedShadowCanvas2.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
        NormalizeShadowsToNeedle(MeterDesignType.Hyperspeed, HyperspeedShadowCanvas2, HyperspeedNeedleMain,
            HyperspeedNeedleShadow1, HyperspeedNeedleShadow2, config.NeedleColor);

        // Shaft
        HyperShaftFill.Color = backgroundOutsideColor;
        HyperShaftStroke.Color = needleBaseColor;

        // Text
        HyperspeedModeText.Foreground = new SolidColorBrush(needleBaseColor);

        // Progress arc
        HyperspeedProgressArcStroke.Color = config.ArcColor;

        // Outer rings and streaks
        DrawHyperRings(needleBaseColor, modeColor);
        DrawHyperStreaks();

        // Scale
        DrawHyperspeedScale(config);

        // Update progress arc with current target value for immediate visual feedback
        UpdateProgressArcs(config, _targetValue);
    }

    /// <summary>
    /// Draws six blurred concentric rings around (50,50) with radii 6, 13, 20, 27, 34 and 41,
    /// alternating base and accent colors.
    /// </summary>
    private void DrawHyperRings(Color baseColor, Color accentColor)
    {
        HyperRingsCanvas.Children.Clear();

        // Create rings at different radii
        for (int i = 0; i < 6; i++)
        {
            double r = 6 + i * 7;
            // Opacity and thickness both fall linearly with i over 7 steps: i = 0 gives opacity
            // 0.7 and thickness 1.0, i = 5 gives about 0.2 and 0.64.
            double opacity = 1 - (i / 7.0);
            Color strokeColor = (i % 2 == 0) ? baseColor : accentColor;

            var ring = new Ellipse
            {
                Width = r * 2,
                Height = r * 2,
                Stroke = new SolidColorBrush(strokeColor),
                StrokeThickness = 0.5 + (1 - i / 7.0) * 0.5,
                Fill = null,
                Opacity = opacity * 0.7,
                Effect = new System.Windows.Media.Effects.BlurEffect { Radius = 1.5 }
            };

            // An Ellipse is placed by its top-left corner, so subtracting the radius centers it; a
            // radius of 41 puts it at (9,9).
            Canvas.SetLeft(ring, 50 - r);
            Canvas.SetTop(ring, 50 - r);
            HyperRingsCanvas.Children.Add(ring);
        }
    }

    /// <summary>
    /// Draws 24 white radial lines at 15-degree steps from varying inner radii out to radius 44.
    /// </summary>
    private void DrawHyperStreaks()
    {
        HyperStreaksCanvas.Children.Clear();

        // Radial streaks
        for (int i = 0; i < 24; i++)
        {
            // Angle 0 here points along +x (cos gives x), unlike the scale ticks, where 0 points
            // up; since the 24 lines cover the full circle evenly, the offset does not change the
            // pattern.
            double angle = i * 15 * Math.PI / 180.0;
            // The inner radius cycles 10, 16, 22 and the opacity cycles 0.3 to 0.6 on a 4-step
            // period, so neighboring streaks differ in length and brightness.
            double innerR = 10 + (i % 3) * 6;
            double outerR = 44;

            double x1 = 50 + Math.Cos(angle) * innerR;
            double y1 = 50 + Math.Sin(angle) * innerR;
            double x2 = 50 + Math.Cos(angle) * outerR;
            double y2 = 50 + Math.Sin(angle) * outerR;

            var streak = new Line
            {
                X1 = x1,
                Y1 = y1,
                X2 = x2,
                Y2 = y2,
                Stroke = System.Windows.Media.Brushes.White,
                StrokeThickness = 0.2,
                Opacity = 0.3 + (i % 4) * 0.1
            };
            HyperStreaksCanvas.Children.Add(streak);
        }
    }

    /// <summary>
    /// Draws 21 white ticks every 5 units, major every fourth tick; like the Tron scale, it reads
    /// no RedZone.
    /// </summary>
    private void DrawHyperspeedScale(MeterConfiguration config)
    {
        HyperspeedScaleCanvas.Children.Clear();

        double totalScaleAngle = config.NeedleEndAngle - config.NeedleStartAngle;
        double startAngle = config.NeedleStartAngle;

        // Hyperspeed-style scale
        for (int i = 0; i <= 20; i++)
        {
            double value = i * 5;
            bool isMajor = (i % 4 == 0);

            var tick = new Rectangle
            {
                Width = isMajor ? 0.6 : 0.3,
                Height = isMajor ? 4 : 1.5,
                Fill = System.Windows.Media.Brushes.White,
                Opacity = isMajor ? 0.85 : 0.4
            };

            var tickTransform = new TransformGroup();
            // Ticks reach radius 42: a major tick spans 38 to 42 and a minor tick spans 40.5 to
            // 42.
            tickTransform.Children.Add(new TranslateTransform(-tick.Width / 2, -42));
            tickTransform.Children.Add(new RotateTransform(startAngle + (value / 100.0) * totalScaleAngle));
            tickTransform.Children.Add(new TranslateTransform(50, 50));
            tick.RenderTransform = tickTransform;

            HyperspeedScaleCanvas.Children.Add(tick);
        }
    }
}

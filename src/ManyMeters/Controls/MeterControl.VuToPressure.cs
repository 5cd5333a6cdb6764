/*
 * Styles the VU, Aviation, Tachometer and Pressure meter designs and draws their scales in the
 * meter's 100×100 coordinate space, with the pivot at (50,50). A scale value from 0 to 100 is
 * mapped linearly onto the angle range NeedleStartAngle to NeedleEndAngle, where 0° points
 * straight up and positive angles turn clockwise. For example, with a start of -135 and an end of
 * 135, the value 80 lands at -135 + 0.8 × 270 = 81°. Each Apply method first colours the named
 * template elements, then rebuilds that design's scale canvases, and each Draw method clears its
 * canvas before adding children. The progress-arc helpers keep the last drawn end angle in
 * _lastArcEndAngle so they can skip redraws that would not visibly change.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using ManyMeters.Models;
using ManyMeters.Services;
using WpfPath = System.Windows.Shapes.Path;

namespace ManyMeters.Controls;

public partial class MeterControl : UserControl
{

    private void ApplyVUConfiguration(MeterConfiguration config)
    {
        // The two background colours feed two gradient stop sets: the outer colour shades the
        // bezel and the inner colour shades the face.
        Color backgroundInside = config.BackgroundInside;
        Color backgroundOutside = config.BackgroundOutside;

        VUBezelTop.Color = LightenColor(backgroundOutside, 68);
        VUBezelMid.Color = backgroundOutside;
        VUBezelBottom.Color = DarkenColor(backgroundOutside, 34, 0);
        VUFaceCenter.Color = backgroundInside;
        VUFaceMid.Color = DarkenColor(backgroundInside, 24, 0);
        VUFaceEdge.Color = DarkenColor(backgroundInside, 53, 0);

        VUNeedleColor.Color = config.NeedleColor;
        VUNeedleStroke.Color = DarkenColor(config.NeedleColor, 51, 0);
        // These are two translucent copies of the needle colour for the shadows, with alpha 85
        // (about a third) and 51 (one fifth) out of 255.
        VUNeedleShadow1.Fill = new SolidColorBrush(Color.FromArgb(85, config.NeedleColor.R, config.NeedleColor.G, config.NeedleColor.B));
        VUNeedleShadow2.Fill = new SolidColorBrush(Color.FromArgb(51, config.NeedleColor.R, config.NeedleColor.G, config.NeedleColor.B));
        // Both shadow canvases follow the NeedleShadow flag together, so the shadows are all shown
        // or all collapsed.
        VUShadowCanvas1.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
        VUShadowCanvas2.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
        NormalizeShadowsToNeedle(MeterDesignType.VU, VUShadowCanvas2, VUNeedleMain, VUNeedleShadow1, VUNeedleShadow2, config.NeedleColor);
        VUShaftFill.Color = config.ShaftColor;

        VUModeText.Foreground = new SolidColorBrush(config.ModeColor);
        VUValueText.Foreground = new SolidColorBrush(config.ModeColor);
        VUDecorBrand.Foreground = new SolidColorBrush(config.ModeColor);
        VUDecorUnits.Foreground = new SolidColorBrush(LightenColor(config.ModeColor, 32));

        DrawVUScale(config);
    }

    /// <summary>
    /// Each call rebuilds all ticks, labels and arcs from the current config, so calling it again
    /// replaces the old scale instead of stacking a second one.
    /// </summary>
    private void DrawVUScale(MeterConfiguration config)
    {
        VUScaleCanvas.Children.Clear();
        int redZone = config.RedZone;
        double sweep = config.NeedleEndAngle - config.NeedleStartAngle;
        double startAngle = config.NeedleStartAngle;

        // The first number is the position on the 0–100 scale and the second is the printed dB
        // text. Entries flagged true are drawn in ScaleRed, from the "0" mark at 80 upward.
        var labels = new (double value, string label, bool isRed)[]
        {
            (0, "-20", false),
            (15, "-10", false),
            (30, "-7", false),
            (45, "-5", false),
            (58, "-3", false),
            (70, "-1", false),
            (80, "0", true),
            (90, "+1", true),
            (100, "+3", true)
        };

        foreach (var (value, label, isRed) in labels)
        {
            Color scaleColor = isRed ? config.ScaleRed : config.ModeColor;
            var tick = new Rectangle
            {
                Width = 1,
                Height = 4.5,
                Fill = new SolidColorBrush(scaleColor)
            };
            TransformGroup transform = new();
            // The transforms must run in this order: shift the tick so it spans radius 33.5 to 38
            // above the origin, rotate it about the origin, then move the origin to the pivot.
            // Rotating after the move would swing the tick around the canvas corner instead.
            transform.Children.Add(new TranslateTransform(-tick.Width / 2, -38.0));
            transform.Children.Add(new RotateTransform(startAngle + value / 100.0 * sweep));
            transform.Children.Add(new TranslateTransform(50, 50));
            tick.RenderTransform = transform;
            VUScaleCanvas.Children.Add(tick);

            var textBlock = new TextBlock
            {
                Text = label,
                Foreground = new SolidColorBrush(scaleColor),
                FontSize = 3.6,
                FontFamily = new FontFamily("Georgia, serif"),
                FontWeight = FontWeights.SemiBold
            };
            double labelRadius = 30.0;
            // This uses the same angle as the tick, converted to radians. Sin gives x and negative
            // cos gives y, so 0° lands directly above the pivot, which matches RotateTransform's
            // convention.
            double valueAngle = (startAngle + value / 100.0 * sweep) * Math.PI / 180.0;
            // Labels sit on radius 30, inside the ticks, and the offset of 1.2 per character
            // roughly centres the text on its mark. For example, "-20" shifts 3.6 units to the
            // left.
            double labelX = Math.Sin(valueAngle) * labelRadius + 50 - label.Length * 1.2;
            double labelY = -Math.Cos(valueAngle) * labelRadius + 50 - 2.2;
            Canvas.SetLeft(textBlock, labelX);
            Canvas.SetTop(textBlock, labelY);
            VUScaleCanvas.Children.Add(textBlock);
        }

        // Minor ticks are placed every 2.5 units. Indices that are multiples of 5 (values 0, 12.5,
        // 25, … 100) are skipped, so 32 of the 41 positions get a tick.
        for (int index = 0; index <= 40; index++)
        {
            double value = index * 2.5;
            if (index % 5 == 0)
            {
                continue;
            }

            var tick = new Rectangle
            {
                Width = 0.3,
                Height = 1.8,
                Fill = new SolidColorBrush(config.ModeColor),
                Opacity = 0.6
            };
            TransformGroup transform = new();
            transform.Children.Add(new TranslateTransform(-tick.Width / 2, -38.0));
            transform.Children.Add(new RotateTransform(startAngle + value / 100.0 * sweep));
            transform.Children.Add(new TranslateTransform(50, 50));
            tick.RenderTransform = transform;
            VUScaleCanvas.Children.Add(tick);
        }

        // The colour boundary is RedZone capped at 80. With RedZone 90 the red arc still starts at
        // 80, and with RedZone 70 it starts at 70. Because of the cap, the red arc is never empty
        // while the sweep is positive. If RedZone is 0 or below, the first arc has no length and
        // AddArcToCanvas skips it.
        AddArcToCanvas(VUScaleCanvas, startAngle, startAngle + Math.Min(80, redZone) / 100.0 * sweep, 36.0, config.ModeColor, 0.6);
        AddArcToCanvas(VUScaleCanvas, startAngle + Math.Min(80, redZone) / 100.0 * sweep, startAngle + sweep, 36.0, config.ScaleRed, 1.4);
    }

    /// <summary>
    /// This builds an open, clockwise arc of the given radius around (50,50) from start to end
    /// angle, using the same 0°-is-up convention as the ticks.
    /// </summary>
    private Geometry BuildArcGeometry(double startAngle, double endAngle, double radius)
    {
        double sweepAngle = endAngle - startAngle;
        // Arcs of 0.05° or less, including a zero-length arc at value 0, return Geometry.Empty.
        // Otherwise an ArcSegment whose start and end points coincide would be built.
        if (sweepAngle <= 0.05) return Geometry.Empty;

        // Subtracting 90° converts the 0°-is-up convention into the standard cos/sin convention
        // where 0° points right. Because screen y grows downward, increasing angles still run
        // clockwise.
        double startRad = (startAngle - 90.0) * Math.PI / 180.0;
        double endRad = (endAngle - 90.0) * Math.PI / 180.0;

        double startX = 50 + Math.Cos(startRad) * radius;
        double startY = 50 + Math.Sin(startRad) * radius;
        double endX = 50 + Math.Cos(endRad) * radius;
        double endY = 50 + Math.Sin(endRad) * radius;
        // ArcSegment needs the large-arc flag when the arc spans more than 180°. For example, a
        // full 270° sweep from -135 to 135 would otherwise be drawn as the short 90° arc.
        bool isLargeArc = sweepAngle > 180.0;

        var figure = new PathFigure { StartPoint = new Point(startX, startY), IsClosed = false };
        figure.Segments.Add(new ArcSegment(
            new Point(endX, endY),
            new Size(radius, radius),
            0.0,
            isLargeArc,
            SweepDirection.Clockwise,
            true));
        var geom = new PathGeometry();
        geom.Figures.Add(figure);
        return geom;
    }

    /// <summary>
    /// This redraws the filled portion of the progress arc for the current design so it reaches the
    /// given value.
    /// </summary>
    private void UpdateProgressArcs(MeterConfiguration config, double value)
    {
        // Designs that neither have an arc colour nor are Rainbow return here, leaving both the
        // geometry and _lastArcEndAngle untouched.
        if (!MeterDesignDefaults.HasArcColor(config.DesignType) &&
            config.DesignType != MeterDesignType.Rainbow)
        {
            return;
        }

        double sweep = config.NeedleEndAngle - config.NeedleStartAngle;
        double startAngle = config.NeedleStartAngle;
        // Values are clamped to 0–100, so the arc never runs past either end of the sweep.
        double endAngle = startAngle + Math.Clamp(value, 0, 100) / 100.0 * sweep;

        // NaN means no arc has been drawn yet. After that, changes under 0.05° are skipped, which
        // saves a geometry rebuild per update while the needle barely moves. The skip applies to
        // Rainbow as well.
        if (!double.IsNaN(_lastArcEndAngle) && Math.Abs(endAngle - _lastArcEndAngle) < 0.05)
        {
            return;
        }

        // The angle is stored before the switch, so it is recorded for every design that passed
        // the gate above.
        _lastArcEndAngle = endAngle;

        switch (config.DesignType)
        {
            case MeterDesignType.Aurora:
                // The radius differs per design (36 to 43), and each must match the radius that
                // InitializeBackgroundArcs uses for the same design so the fill lies on its track.
                AuroraProgressArc.Data = BuildArcGeometry(startAngle, endAngle, 42);
                break;
            case MeterDesignType.Bioluminescent:
                BioluminescentProgressArc.Data = BuildArcGeometry(startAngle, endAngle, 40);
                break;
            case MeterDesignType.SolarFlare:
                SolarFlareProgressArc.Data = BuildArcGeometry(startAngle, endAngle, 42);
                break;
            case MeterDesignType.Quantum:
                QuantumProgressArc.Data = BuildArcGeometry(startAngle, endAngle, 36);
                break;
            case MeterDesignType.Origami:
                OrigamiProgressArc.Data = BuildArcGeometry(startAngle, endAngle, 40);
                break;
            case MeterDesignType.Holographic:
                HolographicProgressArc.Data = BuildArcGeometry(startAngle, endAngle, 42);
                break;
            case MeterDesignType.Neural:
                NeuralProgressArc.Data = BuildArcGeometry(startAngle, endAngle, 43);
                break;
            case MeterDesignType.Tron:
                TronProgressArc.Data = BuildArcGeometry(startAngle, endAngle, 40);
                break;
            case MeterDesignType.Hyperspeed:
                HyperspeedProgressArc.Data = BuildArcGeometry(startAngle, endAngle, 42);
                break;
            case MeterDesignType.Mercury:
                    // A single geometry object is shared by the Mercury arc and its shine overlay,
                    // so the two always cover exactly the same span.
                    var mercGeom = BuildArcGeometry(startAngle, endAngle, 38);
                    MercuryProgressArc.Data = mercGeom;
                    MercuryProgressArcShine.Data = mercGeom;
                    break;
            case MeterDesignType.Rainbow:
                // Rainbow changes segment opacity instead of geometry. The segments themselves are
                // built once by BuildRainbowSegments.
                UpdateRainbowSegmentOpacity(value);
                break;
        }
    }

    /// <summary>
    /// This lights each of the seven segments whose start value is at or below the given value and
    /// dims the rest to 0.18 opacity.
    /// </summary>
    private void UpdateRainbowSegmentOpacity(double value)
    {
        // Each segment covers 100/7 ≈ 14.29 scale units. For example, value 30 lights segments 0,
        // 1 and 2, which start at 0, 14.29 and 28.57, and dims segment 3, which starts at 42.86.
        // This value is not clamped, so a negative value dims every segment.
        double segSweep = 100.0 / 7.0;
        var segs = new[] { RainbowSeg0, RainbowSeg1, RainbowSeg2, RainbowSeg3,
                           RainbowSeg4, RainbowSeg5, RainbowSeg6 };
        for (int i = 0; i < segs.Length; i++)
        {
            double segStart = i * segSweep;
            segs[i].Opacity = (value >= segStart) ? 1.0 : 0.18;
        }
    }

    /// <summary>
    /// This draws the full-sweep track behind the progress arc for the designs that have one. The
    /// radii match those in UpdateProgressArcs.
    /// </summary>
    private void InitializeBackgroundArcs(MeterConfiguration config)
    {
        double sweep = config.NeedleEndAngle - config.NeedleStartAngle;
        double startAngle = config.NeedleStartAngle;
        double endAngle = startAngle + sweep;

        switch (config.DesignType)
        {
            case MeterDesignType.Bioluminescent:
                BioluminescentProgressArcBg.Data = BuildArcGeometry(startAngle, endAngle, 40);
                break;
            case MeterDesignType.Origami:
                OrigamiProgressArcBg.Data = BuildArcGeometry(startAngle, endAngle, 40);
                break;
            case MeterDesignType.Tron:
                TronProgressArcBg.Data = BuildArcGeometry(startAngle, endAngle, 40);
                break;
            case MeterDesignType.Mercury:
                MercuryProgressArcBg.Data = BuildArcGeometry(startAngle, endAngle, 38);
                break;
            case MeterDesignType.Rainbow:
                    BuildRainbowSegments(config);
                    break;
            // Aurora and SolarFlare are listed explicitly but get no track. Other designs have no
            // case here and are left unchanged.
            case MeterDesignType.Aurora:
            case MeterDesignType.SolarFlare:
                break;
        }
    }

    /// <summary>
    /// This splits the sweep into seven equal arcs at radius 42, the same radius as the Rainbow
    /// progress test. Each arc ends exactly where the next begins. RainbowColors is indexed 0 to 6,
    /// so it needs at least seven entries.
    /// </summary>
    private void BuildRainbowSegments(MeterConfiguration config)
    {
        double sweep = config.NeedleEndAngle - config.NeedleStartAngle;
        double startAngle = config.NeedleStartAngle;
        var paths = new[] { RainbowSeg0, RainbowSeg1, RainbowSeg2, RainbowSeg3,
                           RainbowSeg4, RainbowSeg5, RainbowSeg6 };
        double segSweep = 100.0 / 7.0;
        for (int i = 0; i < paths.Length; i++)
        {
            double segStartVal = i * segSweep;
            double segEndVal = (i + 1) * segSweep;
            double segStartAngle = startAngle + segStartVal / 100.0 * sweep;
            double segEndAngle = startAngle + segEndVal / 100.0 * sweep;
            paths[i].Data = BuildArcGeometry(segStartAngle, segEndAngle, 42);
            paths[i].Stroke = new SolidColorBrush(RainbowColors[i]);
            paths[i].StrokeThickness = 3;
        }
    }

    /// <summary>
    /// This appends a new stroked Path to the canvas on every call, so callers clear the canvas
    /// first. The geometry uses the same angle maths as BuildArcGeometry.
    /// </summary>
    private void AddArcToCanvas(System.Windows.Controls.Canvas canvas, double startAngle, double endAngle,
        double radius, Color color, double thickness)
    {
        // A reversed or zero-length range draws nothing. For example, the tachometer's red arc is
        // skipped when RedZone is 100 or more.
        if (endAngle <= startAngle) return;

        double startRad = (startAngle - 90.0) * Math.PI / 180.0;
        double endRad = (endAngle - 90.0) * Math.PI / 180.0;

        double startX = 50 + Math.Cos(startRad) * radius;
        double startY = 50 + Math.Sin(startRad) * radius;
        double endX = 50 + Math.Cos(endRad) * radius;
        double endY = 50 + Math.Sin(endRad) * radius;

        bool isLargeArc = (endAngle - startAngle) > 180.0;

        var figure = new PathFigure
        {
            StartPoint = new Point(startX, startY)
        };

        var arc = new ArcSegment(
            new Point(endX, endY),
            new Size(radius, radius),
            0.0,
            isLargeArc,
            SweepDirection.Clockwise,
            true
        );

        figure.Segments.Add(arc);

        var geometry = new PathGeometry();
        geometry.Figures.Add(figure);

        var path = new WpfPath
        {
            Data = geometry,
            Stroke = new SolidColorBrush(color),
            StrokeThickness = thickness
        };

        canvas.Children.Add(path);
    }

    private void ApplyAviationConfiguration(MeterConfiguration config)
    {
        // Only BorderColor drives the bezel shades here. The shaft takes the needle colour, and
        // the value text is fixed white whatever the config says.
        AviationBezelTop.Color = LightenColor(config.BorderColor, 34);
        AviationBezelBottom.Color = DarkenColor(config.BorderColor, 51, 0);
        AviationNeedleColor.Color = config.NeedleColor;
        AviationNeedleShadow1.Fill = new SolidColorBrush(Color.FromArgb(85, config.NeedleColor.R, config.NeedleColor.G, config.NeedleColor.B));
        AviationNeedleShadow2.Fill = new SolidColorBrush(Color.FromArgb(51, config.NeedleColor.R, config.NeedleColor.G, config.NeedleColor.B));
        AviationShadowCanvas1.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
        AviationShadowCanvas2.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
        NormalizeShadowsToNeedle(MeterDesignType.Aviation, AviationShadowCanvas2, AviationNeedleMain, AviationNeedleShadow1, AviationNeedleShadow2, config.NeedleColor);
        AviationShaftFill.Color = config.NeedleColor;

        AviationModeText.Foreground = new SolidColorBrush(config.ModeColor);
        AviationValueText.Foreground = new SolidColorBrush(Colors.White);

        // The three canvases are independent, and each one is cleared and refilled by its own
        // method.
        DrawAviationPitch();
        DrawAviationZones(config);
        DrawAviationScale(config);
    }

    /// <summary>
    /// This draws fixed horizontal reference lines that do not depend on the config or the needle
    /// angles. The four short lines span x 32 to 52, and the two longer ones span x 28 to 56.
    /// </summary>
    private void DrawAviationPitch()
    {
        AviationPitchCanvas.Children.Clear();

        double[] lineYs = { 30, 35, 49, 54 };
        foreach (double y in lineYs)
        {
            var line = new Line
            {
                X1 = 32, Y1 = y,
                X2 = 52, Y2 = y,
                Stroke = Brushes.White,
                StrokeThickness = 0.3,
                Opacity = 0.7
            };
            AviationPitchCanvas.Children.Add(line);
        }

        double[] arcYs = { 25, 59 };
        foreach (double y in arcYs)
        {
            var line = new Line
            {
                X1 = 28, Y1 = y,
                X2 = 56, Y2 = y,
                Stroke = Brushes.White,
                StrokeThickness = 0.3,
                Opacity = 0.6
            };
            AviationPitchCanvas.Children.Add(line);
        }
    }

    private void DrawAviationZones(MeterConfiguration config)
    {
        AviationZoneCanvas.Children.Clear();
        double sweep = config.NeedleEndAngle - config.NeedleStartAngle;
        double startAngle = config.NeedleStartAngle;

        // These are four fixed colour bands on the 0–100 scale (0–30, 30–60, 60–80 and 80–100),
        // drawn at radius 45 outside the labels. The config's RedZone has no effect on them.
        var zones = new (double start, double end, System.Windows.Media.Color color)[]
        {
            (0, 30, Color.FromRgb(0x2E, 0xCC, 0x71)),
            (30, 60, Color.FromRgb(0xF1, 0xC4, 0x0F)),
            (60, 80, Color.FromRgb(0xE6, 0x7E, 0x22)),
            (80, 100, Color.FromRgb(0xC0, 0x39, 0x2B))
        };

        foreach (var (start, end, color) in zones)
        {
            AddArcToCanvas(AviationZoneCanvas,
                startAngle + start / 100.0 * sweep,
                startAngle + end / 100.0 * sweep,
                45, color, 2.4);
        }
    }

    private void DrawAviationScale(MeterConfiguration config)
    {
        AviationScaleCanvas.Children.Clear();
        double sweep = config.NeedleEndAngle - config.NeedleStartAngle;
        double startAngle = config.NeedleStartAngle;

        // Each label uses the colour of the band it falls in: 0 and 25 use the first band's
        // colour, then 50, 75 and 100 use the second, third and fourth.
        var labels = new (double value, string label, Color color)[]
        {
            (0, "0", Color.FromRgb(0x2E, 0xCC, 0x71)),
            (25, "25", Color.FromRgb(0x2E, 0xCC, 0x71)),
            (50, "50", Color.FromRgb(0xF1, 0xC4, 0x0F)),
            (75, "75", Color.FromRgb(0xE6, 0x7E, 0x22)),
            (100, "100", Color.FromRgb(0xC0, 0x39, 0x2B))
        };

        foreach (var (value, label, color) in labels)
        {
            var text = new TextBlock
            {
                Text = label,
                Foreground = new SolidColorBrush(color),
                FontSize = 3.2,
                FontFamily = new FontFamily("Consolas, monospace"),
                FontWeight = FontWeights.Bold
            };
            double labelRadius = 38.0;
            double angle = (startAngle + value / 100.0 * sweep) * Math.PI / 180.0;
            // Labels sit on radius 38, inside the zone band. They are offset by 0.95 per
            // character, so "100" shifts 2.85 units left.
            double x = Math.Sin(angle) * labelRadius + 50 - label.Length * 0.95;
            double y = -Math.Cos(angle) * labelRadius + 50 - 1.8;
            Canvas.SetLeft(text, x);
            Canvas.SetTop(text, y);
            AviationScaleCanvas.Children.Add(text);
        }
    }

    // ======================================================================
    // TACHOMETER
    // ======================================================================

    private void ApplyTachometerConfiguration(MeterConfiguration config)
    {
        TachoBezelTop.Color = LightenColor(config.BorderColor, 51);
        TachoBezelMid.Color = config.BorderColor;
        TachoBezelBottom.Color = DarkenColor(config.BorderColor, 51, 0);
        TachoFaceCenter.Color = config.BackgroundInside;
        TachoFaceMid.Color = DarkenColor(config.BackgroundInside, 16, 0);
        TachoFaceEdge.Color = config.BackgroundOutside;

        // The three needle gradient stops step from the most lightened shade down to the plain
        // needle colour.
        TachoNeedleGradient1.Color = LightenColor(config.NeedleColor, 102);
        TachoNeedleGradient2.Color = LightenColor(config.NeedleColor, 51);
        TachoNeedleGradient3.Color = config.NeedleColor;
        // Unlike the other designs, the tachometer's shadows are translucent white with a matching
        // thin stroke, whatever the needle colour.
        TachometerNeedleShadow1.Fill = new SolidColorBrush(Color.FromArgb(136, 255, 255, 255));
        TachometerNeedleShadow1.Stroke = new SolidColorBrush(Color.FromArgb(136, 255, 255, 255));
        TachometerNeedleShadow1.StrokeThickness = 0.3;
        TachometerNeedleShadow2.Fill = new SolidColorBrush(Color.FromArgb(85, 255, 255, 255));
        TachometerNeedleShadow2.Stroke = new SolidColorBrush(Color.FromArgb(85, 255, 255, 255));
        TachometerNeedleShadow2.StrokeThickness = 0.3;
        TachometerShadowCanvas1.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
        TachometerShadowCanvas2.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
        NormalizeShadowsToNeedle(MeterDesignType.Tachometer, TachometerShadowCanvas2, TachometerNeedleMain,
            TachometerNeedleShadow1, TachometerNeedleShadow2, config.NeedleColor);
        // The shaft takes the outer background colour with a ModeColor outline, and the value text
        // is drawn in ScaleRed.
        TachoShaftFill.Color = config.BackgroundOutside;
        TachoShaftStroke.Color = config.ModeColor;

        TachometerModeText.Foreground = new SolidColorBrush(config.ModeColor);
        TachometerValueText.Foreground = new SolidColorBrush(config.ScaleRed);

        DrawTachometerScale(config);
    }

    private void DrawTachometerScale(MeterConfiguration config)
    {
        TachometerScaleCanvas.Children.Clear();
        int redZone = config.RedZone;
        double sweep = config.NeedleEndAngle - config.NeedleStartAngle;
        double startAngle = config.NeedleStartAngle;

        // The red band runs from RedZone to the end of the sweep at radius 43.5, just outside the
        // ticks' outer edge at 42. For example, with start -135, sweep 270 and RedZone 80, it
        // spans 81° to 135°.
        double redStart = startAngle + redZone / 100.0 * sweep;
        AddArcToCanvas(TachometerScaleCanvas, redStart, startAngle + sweep, 43.5, config.ScaleRed, 2.6);
        // When RedZone is above 60, an amber band fills from 60 up to RedZone. With the numbers
        // above, it spans 27° to 81°.
        if (redZone > 60)
        {
            AddArcToCanvas(TachometerScaleCanvas,
                startAngle + 0.6 * sweep, startAngle + redZone / 100.0 * sweep,
                43.5, Color.FromRgb(0xFF, 0xB3, 0), 2.0);
        }

        // There are eleven major marks at every 10 units. They are labelled with the index 0–10
        // rather than the value, and any mark at or above RedZone turns red.
        for (int i = 0; i <= 10; i++)
        {
            double value = i * 10;
            bool isRedMark = value >= redZone;
            Color markColor = isRedMark ? config.ScaleRed : Colors.White;

            var tick = new Rectangle
            {
                Width = 1.6,
                Height = 6,
                Fill = new SolidColorBrush(markColor)
            };
            TransformGroup transform = new();
            transform.Children.Add(new TranslateTransform(-tick.Width / 2, -42.0));
            transform.Children.Add(new RotateTransform(startAngle + value / 100.0 * sweep));
            transform.Children.Add(new TranslateTransform(50, 50));
            tick.RenderTransform = transform;
            TachometerScaleCanvas.Children.Add(tick);

            var text = new TextBlock
            {
                Text = i.ToString(),
                Foreground = new SolidColorBrush(isRedMark ? Color.FromRgb(0xFF, 0x52, 0x52) : Colors.White),
                FontSize = 6.0,
                FontWeight = FontWeights.Bold
            };
            double labelRadius = 32.0;
            double labelAngle = (startAngle + value / 100.0 * sweep) * Math.PI / 180.0;
            // The label offset is fixed rather than length-based, so single digits are roughly
            // centred while "10" extends further right.
            double x = Math.Sin(labelAngle) * labelRadius + 50 - 1.5;
            double y = -Math.Cos(labelAngle) * labelRadius + 50 - 3;
            Canvas.SetLeft(text, x);
            Canvas.SetTop(text, y);
            TachometerScaleCanvas.Children.Add(text);
        }

        // Minor ticks fall every 2 units. Skipping every fifth index skips exactly the multiples
        // of 10 where the major ticks stand, which leaves 40 grey minor ticks.
        for (int i = 0; i <= 50; i++)
        {
            if (i % 5 == 0) continue;
            double value = i * 2;

            var tick = new Rectangle
            {
                Width = 0.5,
                Height = 2.5,
                Fill = new SolidColorBrush(Color.FromRgb(0x88, 0x88, 0x88))
            };
            TransformGroup transform = new();
            transform.Children.Add(new TranslateTransform(-tick.Width / 2, -42.0));
            transform.Children.Add(new RotateTransform(startAngle + value / 100.0 * sweep));
            transform.Children.Add(new TranslateTransform(50, 50));
            tick.RenderTransform = transform;
            TachometerScaleCanvas.Children.Add(tick);
        }
    }

    // ======================================================================
    // PRESSURE GAUGE
    // ======================================================================

    private void ApplyPressureConfiguration(MeterConfiguration config)
    {
        // The bezel runs from a lightened inner edge through BorderColor to a darkened outer edge.
        // The face runs from BackgroundInside at the centre through two progressively darker
        // shades.
        PressureBezelInner.Color = LightenColor(config.BorderColor, 85);
        PressureBezelMid.Color = config.BorderColor;
        PressureBezelOuter.Color = DarkenColor(config.BorderColor, 51, 0);
        PressureFaceCenter.Color = config.BackgroundInside;
        PressureFaceMid.Color = DarkenColor(config.BackgroundInside, 16, 0);
        PressureFaceEdge.Color = DarkenColor(config.BackgroundInside, 37, 0);
        PressureNeedleColor.Color = config.NeedleColor;
        PressureNeedleStroke.Color = DarkenColor(config.NeedleColor, 51, 0);
        PressureNeedleShadow1.Fill = new SolidColorBrush(Color.FromArgb(85, config.NeedleColor.R, config.NeedleColor.G, config.NeedleColor.B));
        PressureNeedleShadow2.Fill = new SolidColorBrush(Color.FromArgb(51, config.NeedleColor.R, config.NeedleColor.G, config.NeedleColor.B));
        PressureShadowCanvas1.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
        PressureShadowCanvas2.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
        NormalizeShadowsToNeedle(MeterDesignType.Pressure, PressureShadowCanvas2, PressureNeedleMain,
            PressureNeedleShadow1, PressureNeedleShadow2, config.NeedleColor);
        PressureShaftFill.Color = config.ShaftColor;
        PressureShaftStroke.Color = config.BorderColor;

        // The two texts are darkened versions of the needle and border colours rather than
        // ModeColor.
        PressureModeText.Foreground = new SolidColorBrush(DarkenColor(config.NeedleColor, 51, 0));
        PressureValueText.Foreground = new SolidColorBrush(DarkenColor(config.BorderColor, 16, 0));

        // As with the other designs, the scale is redrawn only after all the colours have been
        // applied.
        DrawPressureScale(config);
    }
}

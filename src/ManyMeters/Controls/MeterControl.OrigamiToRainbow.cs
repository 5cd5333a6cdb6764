/*
 * Applies a MeterConfiguration to five meter designs (Origami, Aurora, Bioluminescent, SolarFlare
 * and Rainbow) and redraws their scales and decorations on a 100 by 100 canvas centered at
 * (50,50). Each Apply method follows the same path. It first copies configuration colors, plus
 * shades derived through LightenColor and DarkenColor, into named brushes and gradient stops. It
 * then shows or hides the two needle-shadow canvases and calls NormalizeShadowsToNeedle. Next it
 * rebuilds its design's canvases, and it ends with UpdateProgressArcs for the current
 * _targetValue. Every Draw method clears its canvas before adding shapes, so repeated application
 * replaces the old drawing instead of stacking new shapes on top of it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using ManyMeters.Models;

namespace ManyMeters.Controls;

public partial class MeterControl : UserControl
{
    /// <summary>
    /// Sets the Origami design's colors from the configuration. It then clears and redraws the
    /// facet and scale canvases, initializes the background arcs and sets the progress arcs for
    /// _targetValue, so it can be called again whenever the configuration changes.
    /// </summary>
    private void ApplyOrigamiConfiguration(MeterConfiguration config)
    {
        var centerColor = config.BackgroundInside;
        var edgeColor = config.BackgroundOutside;
        var needleColor = config.NeedleColor;
        var borderColor = config.BorderColor;

        // Update gradient colors
        OrigamiGradientCenter.Color = centerColor;
        OrigamiGradientEdge.Color = edgeColor;
        OrigamiBorderOuter.Color = borderColor;
        OrigamiBorderInner.Color = config.ShaftColor;

        // Update needle gradients based on needle color
        OrigamiNeedleGradient1.Color = needleColor; // Highlight
        // Needle shades go from the raw needle color, to a lighter tint by 34, to darker shades by
        // 51 and 85. The stroke gets the darkest shade so the outline separates the needle from
        // its own fill.
        OrigamiNeedleGradient2.Color = LightenColor(needleColor, 34); // MidHigh  
        OrigamiNeedleGradient3.Color = DarkenColor(needleColor, 51); // MidDark
        OrigamiNeedleStroke.Color = DarkenColor(needleColor, 85); // Darker border

        // Update shadow colors and visibility
        OrigamiNeedleShadow1.Fill = new SolidColorBrush(Color.FromArgb(102, needleColor.R, needleColor.G, needleColor.B));
        // Both shadows reuse the needle's RGB with a fixed alpha: 102 of 255 (about 40%) for the
        // first shadow and 51 (about 20%) for this one.
        OrigamiNeedleShadow2.Fill = new SolidColorBrush(Color.FromArgb(51, needleColor.R, needleColor.G, needleColor.B));
        // Hidden rather than Collapsed keeps the shadow canvases in the layout, so toggling
        // NeedleShadow does not shift neighbouring elements.
        OrigamiShadowCanvas1.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Hidden;
        OrigamiShadowCanvas2.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Hidden;
        NormalizeShadowsToNeedle(MeterDesignType.Origami,
            OrigamiShadowCanvas2, OrigamiNeedleMain,
            OrigamiNeedleShadow1, OrigamiNeedleShadow2, config.NeedleColor);

        // Update shaft colors
        OrigamiShaftFill.Color = config.ShaftColor;
        // Shaft outline and core are darker by 51 and 85 than the shaft fill, the same steps the
        // needle uses for its mid-dark and stroke shades.
        OrigamiShaftStroke.Color = DarkenColor(config.ShaftColor, 51);
        OrigamiShaftCore.Color = DarkenColor(config.ShaftColor, 85);

        // Update text colors
        OrigamiModeText.Foreground = new SolidColorBrush(needleColor);
        OrigamiValueText.Foreground = new SolidColorBrush(needleColor);

        // Update progress arc colors
        OrigamiProgressArcBgStroke.Color = config.ShaftColor;
        OrigamiProgressArcStroke.Color = config.ArcColor;

        // Draw facets
        DrawOrigamiFacets(centerColor, edgeColor);

        // Draw scale with red color
        DrawOrigamiScale(config);

        // Initialize background arcs
        InitializeBackgroundArcs(config);

        // Set up progress arcs with initial values
        UpdateProgressArcs(config, _targetValue);
    }

    /// <summary>
    /// Builds 16 equal pie slices of 22.5 degrees each over a full circle of radius 48. Slices
    /// alternate between lightened and darkened shades of faceLight at half opacity. The 16 radial
    /// edge lines are then drawn over them.
    /// </summary>
    private void DrawOrigamiFacets(Color faceLight, Color faceDark)
    {
        // Cleared first so that applying the configuration again does not pile new slices on top
        // of the old ones.
        OrigamiFacetsCanvas.Children.Clear();

        // 16 pie-slice faces with alternating light and dark shading
        for (int i = 0; i < 16; i++)
        {
            // Subtracting 90 degrees makes slice 0 start at the top, because screen y grows
            // downward. For i = 0 the start angle is -90 degrees, which gives the point (50, 2).
            // The end angle is -67.5 degrees.
            double startAngle = (i * 22.5 - 90) * Math.PI / 180;
            double endAngle = ((i + 1) * 22.5 - 90) * Math.PI / 180;
            double radius = 48;

            double x1 = 50 + Math.Cos(startAngle) * radius;
            double y1 = 50 + Math.Sin(startAngle) * radius;
            double x2 = 50 + Math.Cos(endAngle) * radius;
            double y2 = 50 + Math.Sin(endAngle) * radius;

            // Create pie slice as face
            var geometry = new PathGeometry();
            // Each slice is a closed wedge: from the center to the start point on the rim, a
            // clockwise arc to the end point, then back to the center.
            var figure = new PathFigure { StartPoint = new System.Windows.Point(50, 50) };
            figure.Segments.Add(new LineSegment(new System.Windows.Point(x1, y1), true));
            // The large-arc flag is false, which is correct here because each slice spans only
            // 22.5 degrees, far below 180.
            figure.Segments.Add(new ArcSegment(
                new System.Windows.Point(x2, y2),
                new System.Windows.Size(radius, radius),
                0, false, SweepDirection.Clockwise, true));
            figure.Segments.Add(new LineSegment(new System.Windows.Point(50, 50), true));
            geometry.Figures.Add(figure);

            // Even slices are lightened by 16 and odd slices darkened by 16, which gives the
            // alternating folded-paper look. The canvas's own opacity of 0.5 softens both.
            var face = new System.Windows.Shapes.Path
            {
                Data = geometry,
                Fill = new SolidColorBrush(i % 2 == 0 ? LightenColor(faceLight, 16) : DarkenColor(faceLight, 16)),
                Opacity = 0.5
            };

            OrigamiFacetsCanvas.Children.Add(face);
        }

        // Draw 16 radial edge lines after all faces
        for (int i = 0; i < 16; i++)
        {
            // The lines are added in a second loop, after every face, so they come later in the
            // canvas's children and paint over all slices rather than being hidden by the next
            // slice.
            double angle = (i * 22.5 - 90) * Math.PI / 180;
            double x = 50 + Math.Cos(angle) * 48;
            double y = 50 + Math.Sin(angle) * 48;

            // Each line runs from the center to the rim at a slice boundary, with a fixed
            // semi-transparent stroke that does not follow the configuration.
            var line = new System.Windows.Shapes.Line
            {
                X1 = 50,
                Y1 = 50,
                X2 = x,
                Y2 = y,
                Stroke = new SolidColorBrush(System.Windows.Media.Color.FromArgb(112, 138, 126, 88)),
                StrokeThickness = 0.2
            };

            OrigamiFacetsCanvas.Children.Add(line);
        }
    }

    /// <summary>
    /// Draws 11 ticks and digit labels 0 to 10 for values 0 to 100 in steps of 10. Ticks are spread
    /// linearly between NeedleStartAngle and NeedleEndAngle. Any tick whose value is at or above
    /// RedZone uses ScaleRed; the others use the needle color.
    /// </summary>
    private void DrawOrigamiScale(MeterConfiguration config)
    {
        OrigamiScaleCanvas.Children.Clear();

        int redZone = config.RedZone;
        double angleRange = config.NeedleEndAngle - config.NeedleStartAngle;
        double startAngle = config.NeedleStartAngle;
        double tickRadius = 42;
        double numberRadius = 32;

        // Example with a RedZone of 80: values 80, 90 and 100 are drawn in ScaleRed and 0 through
        // 70 in the needle color. The label is i, so it reads as value / 10.
        for (int i = 0; i <= 10; i++)
        {
            double value = i * 10;
            var tick = new Rectangle
            {
                Width = 0.7,
                Height = 5,
                Fill = new SolidColorBrush(value >= redZone ? config.ScaleRed : config.NeedleColor)
            };

            var tickGroup = new TransformGroup();
            // The transforms must run in this order. The first step centers the tick horizontally
            // on x = 0 and lifts its top edge to -42, so the tick spans radii 42 to 37. The
            // rotation then turns it about the origin, and only after that is it moved to the
            // center (50,50). Rotating after the move would swing the tick around the canvas
            // corner instead of the center.
            tickGroup.Children.Add(new TranslateTransform(-tick.Width / 2, -tickRadius));
            tickGroup.Children.Add(new RotateTransform(startAngle + (value / 100.0) * angleRange));
            tickGroup.Children.Add(new TranslateTransform(50, 50));
            tick.RenderTransform = tickGroup;

            OrigamiScaleCanvas.Children.Add(tick);

            var numberText = new TextBlock
            {
                Text = i.ToString(),
                Foreground = new SolidColorBrush(config.NeedleColor),
                FontSize = 4,
                FontFamily = new System.Windows.Media.FontFamily("Yu Mincho, MS Mincho, serif")
            };

            // Uses the same convention as the tick rotation: 0 degrees points up and angles grow
            // clockwise. Example with a start angle of -135 and a range of 270: for value 50 the
            // angle is 0, so textLeft = 48.5 and textTop = 15.6. The -1.5 and -2.4 shift the
            // 4-point TextBlock so its digit sits near that point.
            double angle = (startAngle + (value / 100.0) * angleRange) * Math.PI / 180;
            double textLeft = Math.Sin(angle) * numberRadius + 50 - 1.5;
            double textTop = -Math.Cos(angle) * numberRadius + 50 - 2.4;
            Canvas.SetLeft(numberText, textLeft);
            Canvas.SetTop(numberText, textTop);

            OrigamiScaleCanvas.Children.Add(numberText);
        }
    }

    /// <summary>
    /// Sets the Aurora design's colors, mostly from BackgroundInside, BackgroundOutside, ModeColor
    /// and NeedleColor. The needle highlight, both shadows and the shaft fill are fixed white or
    /// near-white. It then redraws the star scene and scale, initializes the background arcs and
    /// sets the progress arcs.
    /// </summary>
    private void ApplyAuroraConfiguration(MeterConfiguration config)
    {
        var centerColor = config.BackgroundInside;
        var edgeColor = config.BackgroundOutside;
        var needleColor = config.NeedleColor;
        var modeColor = config.ModeColor;

        // Update gradient colors
        AuroraGradientCenter.Color = centerColor;
        AuroraGradientMid.Color = DarkenColor(centerColor, 16);
        AuroraGradientEdge.Color = edgeColor;
        AuroraBorder.Color = modeColor;

        // Update needle gradients
        AuroraNeedleGradient1.Color = Colors.White;
        AuroraNeedleGradient2.Color = modeColor;
        AuroraNeedleGradient3.Color = needleColor;

        // Update shadow colors and visibility
        AuroraNeedleShadow1.Fill = new SolidColorBrush(Color.FromArgb(136, 255, 255, 255)); // White shadow for star gem needle
        // The shadows ignore the needle color: both are white, at alpha 136 (about 53%) for the
        // first and 85 (about 33%) for this one.
        AuroraNeedleShadow2.Fill = new SolidColorBrush(Color.FromArgb(85, 255, 255, 255));
        AuroraShadowCanvas1.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Hidden;
        AuroraShadowCanvas2.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Hidden;
        NormalizeShadowsToNeedle(MeterDesignType.Aurora,
            AuroraShadowCanvas2, AuroraNeedleMain,
            AuroraNeedleShadow1, AuroraNeedleShadow2, config.NeedleColor);

        // Update shaft colors
        AuroraShaftFill.Color = Colors.White;
        AuroraShaftCore.Color = modeColor;

        // Update text colors
        AuroraModeText.Foreground = new SolidColorBrush(modeColor);

        // Update progress arc colors
        AuroraProgressArcStroke.Color = config.ArcColor;

        // Draw star scene
        DrawAuroraScene();

        // Draw scale with red color
        DrawAuroraScale(config);

        // Initialize background arcs
        InitializeBackgroundArcs(config);

        // Set up progress arcs with initial values
        UpdateProgressArcs(config, _targetValue);
    }

    /// <summary>
    /// Places six fixed stars at hard-coded positions. Each tuple is center x, center y, radius and
    /// opacity. None of them depend on the configuration.
    /// </summary>
    private void DrawAuroraScene()
    {
        AuroraSceneCanvas.Children.Clear();
        // Background stars
        var stars = new[] {
            (22, 20, 0.3, 0.7), (78, 22, 0.4, 0.6), (80, 68, 0.3, 0.8),
            (18, 62, 0.25, 0.5), (50, 14, 0.35, 0.7), (38, 78, 0.3, 0.6)
        };
        foreach (var (x, y, r, opacity) in stars)
        {
            var star = new System.Windows.Shapes.Ellipse
            {
                Width = r * 2,
                Height = r * 2,
                Fill = new SolidColorBrush(System.Windows.Media.Color.FromRgb(221, 221, 238)),
                Opacity = opacity
            };
            // The ellipse is 2r wide, so offsetting by r on both axes puts its center on (x, y).
            // Example: the first star spans 21.7 to 22.3 horizontally.
            Canvas.SetLeft(star, x - r);
            Canvas.SetTop(star, y - r);
            AuroraSceneCanvas.Children.Add(star);
        }
    }

    /// <summary>
    /// Draws 21 ticks every 5 units from 0 to 100. Multiples of 20 are major ticks: larger and more
    /// opaque. It uses the same rotate-about-origin transform chain as the Origami scale, with a
    /// radius of 42.
    /// </summary>
    private void DrawAuroraScale(MeterConfiguration config)
    {
        AuroraScaleCanvas.Children.Clear();

        int redZone = config.RedZone;
        double angleRange = config.NeedleEndAngle - config.NeedleStartAngle;
        double startAngle = config.NeedleStartAngle;
        double tickRadius = 42;

        for (double i = 0; i <= 100; i += 5)
        {
            bool major = i % 20 == 0;
            // Color is chosen in order. Values at or above RedZone use ScaleRed, values from 80 up
            // use a fixed accent color, and all others use ModeColor. Because RedZone is checked
            // first, a RedZone of 70 makes 70 through 100 red, and the accent color never appears.
            var tick = new Rectangle
            {
                Width = major ? 0.7 : 0.3,
                Height = major ? 5 : 2.5,
                Fill = new SolidColorBrush(i >= redZone ? config.ScaleRed : i >= 80 ? Color.FromRgb(0xff, 0x66, 0xcc) : config.ModeColor),
                Opacity = major ? 0.9 : 0.4
            };

            var tickGroup = new TransformGroup();
            tickGroup.Children.Add(new TranslateTransform(-tick.Width / 2, -tickRadius));
            tickGroup.Children.Add(new RotateTransform(startAngle + ((i / 100.0) * angleRange)));
            tickGroup.Children.Add(new TranslateTransform(50, 50));
            tick.RenderTransform = tickGroup;

            AuroraScaleCanvas.Children.Add(tick);
        }
    }

    /// <summary>
    /// Sets the Bioluminescent design's colors, almost all derived from NeedleColor (called wand
    /// here). It then redraws the filament ring and dot scale, initializes the background arcs and
    /// sets the progress arcs.
    /// </summary>
    private void ApplyBioluminescentConfiguration(MeterConfiguration config)
    {
        var centerColor = config.BackgroundInside;
        var edgeColor = config.BackgroundOutside;
        var wandColor = config.NeedleColor;
        var modeColor = config.ModeColor;

        // Update gradient colors
        BioGradientCenter.Color = centerColor;
        BioGradientMid.Color = DarkenColor(centerColor, 16);
        BioGradientEdge.Color = edgeColor;

        // Update core glow colors
        BioCoreCenter.Color = Color.FromArgb(170,
            LightenColor(wandColor, 68).R,
            LightenColor(wandColor, 68).G,
            LightenColor(wandColor, 68).B);
        // The core glow layers the wand color's RGB at fixed alphas: a lighter tint at 170 (about
        // 67%) in the center, and the plain wand color at 85 (about 33%) here.
        BioCoreMid.Color = Color.FromArgb(85, wandColor.R, wandColor.G, wandColor.B);
        BioOuterRing.Color = wandColor;

        // Update wand gradients
        BioNeedleGradient1.Color = LightenColor(wandColor, 102);
        BioNeedleGradient2.Color = wandColor;
        BioNeedleGradient3.Color = DarkenColor(wandColor, 85);

        // Update shadow colors (outer glow lighter than wand, inner glow in wand color)
        var outerGlowColor = LightenColor(wandColor, 102);
        BioluminescentNeedleShadow1.Fill = new SolidColorBrush(Color.FromArgb(136, outerGlowColor.R, outerGlowColor.G, outerGlowColor.B));
        BioluminescentNeedleShadow2.Fill = new SolidColorBrush(Color.FromArgb(85, wandColor.R, wandColor.G, wandColor.B));
        BioluminescentShadowCanvas1.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Hidden;
        BioluminescentShadowCanvas2.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Hidden;
        NormalizeShadowsToNeedle(MeterDesignType.Bioluminescent,
            BioluminescentShadowCanvas2, BioluminescentNeedleMain,
            BioluminescentNeedleShadow1, BioluminescentNeedleShadow2, config.NeedleColor);

        // Update shaft colors (match background to mask needle, accent with needle color)
        BioShaftFill.Color = centerColor;
        // The shaft fill takes the background color, so only the wand-colored stroke and the
        // lightened core stand out against the dial.
        BioShaftStroke.Color = wandColor;
        BioShaftCore.Color = LightenColor(wandColor, 68);

        // Update text colors (derive from needle color for coherence)
        BioluminescentModeText.Foreground = new SolidColorBrush(LightenColor(wandColor, 85));
        BioluminescentValueText.Foreground = new SolidColorBrush(LightenColor(wandColor, 85));

        // Update progress arc colors
        BioluminescentProgressArcStroke.Color = config.ArcColor;
        // The unfilled part of the progress arc is the arc color darkened by 85, so it reads as a
        // dim track beneath the filled stroke.
        BioluminescentProgressArcBgStroke.Color = DarkenColor(config.ArcColor, 85);

        // Draw filament lines
        DrawBioFilaments(wandColor);

        // Draw scale with red zone color
        DrawBioluminescentScale(config);

        // Initialize background arcs
        InitializeBackgroundArcs(config);

        // Set up progress arcs with initial values
        UpdateProgressArcs(config, _targetValue);
    }

    /// <summary>
    /// Draws 12 short blurred strokes, one every 30 degrees, running from radius 38 out to radius
    /// 46. Angle 0 here points right because there is no -90 degree offset, so the first stroke
    /// runs from (88,50) to (96,50).
    /// </summary>
    private void DrawBioFilaments(Color color)
    {
        BioFilamentCanvas.Children.Clear();
        for (int i = 0; i < 12; i++)
        {
            double angle = i * 30 * Math.PI / 180;
            double x1 = 50 + Math.Cos(angle) * 38;
            double y1 = 50 + Math.Sin(angle) * 38;
            double x2 = 50 + Math.Cos(angle) * 46;
            double y2 = 50 + Math.Sin(angle) * 46;

            var line = new System.Windows.Shapes.Line
            {
                X1 = x1,
                Y1 = y1,
                X2 = x2,
                Y2 = y2,
                Stroke = new SolidColorBrush(color),
                StrokeThickness = 0.4,
                Opacity = 0.5,
                Effect = new BlurEffect { Radius = 1.5 }
            };
            BioFilamentCanvas.Children.Add(line);
        }
    }

    /// <summary>
    /// Draws the scale as 21 dots at radius 35, for values 0 to 100 in steps of 5. Every fourth dot
    /// (values 0, 20 and so on up to 100) is major: larger, nearly opaque and glowing. Dots at or
    /// above RedZone use ScaleRed.
    /// </summary>
    private void DrawBioluminescentScale(MeterConfiguration config)
    {
        BioluminescentScaleCanvas.Children.Clear();

        int redZone = config.RedZone;
        double angleRange = config.NeedleEndAngle - config.NeedleStartAngle;
        double startAngle = config.NeedleStartAngle;
        double tickRadius = 35;

        for (int i = 0; i <= 20; i++)
        {
            double value = i * 5;
            bool major = i % 4 == 0;

            // Dots are placed directly with sine and cosine, because a dot needs no rotation. 0
            // degrees is up and angles grow clockwise, matching the tick rotation of the other
            // scales. Example: at 0 degrees a dot sits at (50, 15).
            double angle = (startAngle + value / 100.0 * angleRange) * Math.PI / 180;
            double x = Math.Sin(angle) * tickRadius + 50;
            double y = -Math.Cos(angle) * tickRadius + 50;

            // This value is used as the ellipse's width and height, so it is really a diameter.
            // Subtracting half of it below centers the dot on (x, y).
            double radius = major ? 1.6 : 0.7;
            var dot = new System.Windows.Shapes.Ellipse
            {
                Width = radius,
                Height = radius,
                Fill = new SolidColorBrush(value >= redZone ? config.ScaleRed : config.NeedleColor),
                Opacity = major ? 0.95 : 0.5
            };

            if (major)
            {
                // A ShadowDepth of 0 puts the shadow directly under the dot, so it acts as a
                // surrounding glow in the needle color rather than an offset shadow.
                dot.Effect = new DropShadowEffect
                {
                    Color = config.NeedleColor,
                    BlurRadius = 3,
                    ShadowDepth = 0,
                    Opacity = 0.9
                };
            }

            Canvas.SetLeft(dot, x - radius / 2);
            Canvas.SetTop(dot, y - radius / 2);

            BioluminescentScaleCanvas.Children.Add(dot);
        }
    }

    // ==================== SOLARFLARE ====================

    private void ApplySolarFlareConfiguration(MeterConfiguration config)
    {
        // Sets the SolarFlare design's colors from the background colors and NeedleColor, with
        // white used for the needle highlight, both glows and the value text. It then redraws the
        // flare rays and scale and sets the progress arcs. Unlike the other designs, it has no
        // call to InitializeBackgroundArcs.
        var centerColor = config.BackgroundInside;
        var edgeColor = config.BackgroundOutside;
        var needleColor = config.NeedleColor;

        // Update gradients
        SolarGradientCenter.Color = centerColor;
        SolarGradientMid.Color = DarkenColor(centerColor, 16);
        SolarGradientEdge.Color = edgeColor;
        SolarOuterRing.Color = needleColor;

        // Needle gradients
        SolarNeedleGradient1.Color = Colors.White;
        SolarNeedleGradient2.Color = LightenColor(needleColor, 51);
        SolarNeedleGradient3.Color = DarkenColor(needleColor, 68);

        // Glow: white
        SolarFlareNeedleShadow1.Fill = new SolidColorBrush(Color.FromArgb(136, 255, 255, 255));
        // White glows: the first at alpha 136 (about 53%) and this one at 85 (about 33%), whatever
        // the needle color.
        SolarFlareNeedleShadow2.Fill = new SolidColorBrush(Color.FromArgb(85, 255, 255, 255));
        SolarFlareShadowCanvas1.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Hidden;
        SolarFlareShadowCanvas2.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Hidden;
        NormalizeShadowsToNeedle(MeterDesignType.SolarFlare,
            SolarFlareShadowCanvas2, SolarFlareNeedleMain,
            SolarFlareNeedleShadow1, SolarFlareNeedleShadow2, config.NeedleColor);

        // Shaft
        SolarShaftFill.Color = DarkenColor(needleColor, 68);
        SolarShaftStroke.Color = LightenColor(needleColor, 51);

        // Text
        SolarFlareModeText.Foreground = new SolidColorBrush(needleColor);
        SolarFlareValueText.Foreground = new SolidColorBrush(Colors.White);

        // Progress arc
        SolarFlareProgressArcStroke.Color = config.ArcColor;

        // Draw flares
        DrawSolarFlares(needleColor);

        // Draw scale
        DrawSolarFlareScale(config);

        // Update progress arcs
        UpdateProgressArcs(config, _targetValue);
    }

    /// <summary>
    /// Draws 12 blurred rays from the center to radius 48, one every 30 degrees starting at the
    /// right. Even rays use the needle color and odd rays a tint lightened by 51.
    /// </summary>
    private void DrawSolarFlares(Color color)
    {
        SolarFlareCanvas.Children.Clear();
        for (int i = 0; i < 12; i++)
        {
            double angle = i * 30 * Math.PI / 180;
            double x = 50 + Math.Cos(angle) * 48;
            double y = 50 + Math.Sin(angle) * 48;

            var line = new System.Windows.Shapes.Line
            {
                X1 = 50,
                Y1 = 50,
                X2 = x,
                Y2 = y,
                Stroke = new SolidColorBrush(i % 2 == 0 ? color : LightenColor(color, 51)),
                StrokeThickness = 1,
                Opacity = 0.5,
                Effect = new BlurEffect { Radius = 1.5 }
            };
            SolarFlareCanvas.Children.Add(line);
        }
    }

    /// <summary>
    /// Draws 21 ticks every 5 units from 0 to 100, using the shared rotate-about-origin transform
    /// chain at radius 42. Major ticks at multiples of 20 are wider and taller.
    /// </summary>
    private void DrawSolarFlareScale(MeterConfiguration config)
    {
        SolarFlareScaleCanvas.Children.Clear();

        int redZone = config.RedZone;
        double angleRange = config.NeedleEndAngle - config.NeedleStartAngle;
        double startAngle = config.NeedleStartAngle;
        double tickRadius = 42;

        for (double i = 0; i <= 100; i += 5)
        {
            bool major = i % 20 == 0;
            // Tick colors are fixed and do not use ScaleRed. There are three bands, checked in
            // order: at or above RedZone, then at or above 60, then everything below. Example with
            // a RedZone of 80: 0 to 55 use the third color, 60 to 75 the second, and 80 to 100 the
            // first.
            var color = i >= redZone ? Color.FromRgb(0xff, 0x22, 0x00) :
                       i >= 60 ? Color.FromRgb(0xff, 0xaa, 0x33) : Color.FromRgb(0xff, 0xd1, 0x66);

            var tick = new Rectangle
            {
                Width = major ? 1.2 : 0.4,
                Height = major ? 6 : 2.5,
                Fill = new SolidColorBrush(color)
            };

            var tickGroup = new TransformGroup();
            tickGroup.Children.Add(new TranslateTransform(-tick.Width / 2, -tickRadius));
            tickGroup.Children.Add(new RotateTransform(startAngle + ((i / 100.0) * angleRange)));
            tickGroup.Children.Add(new TranslateTransform(50, 50));
            tick.RenderTransform = tickGroup;

            SolarFlareScaleCanvas.Children.Add(tick);
        }
    }

    // ==================== RAINBOW ====================

    private void ApplyRainbowConfiguration(MeterConfiguration config)
    {
        // Sets the Rainbow design's colors. The needle is a fixed white-to-gray gradient, the
        // shadows are white, and the shaft fill matches the background center. It then redraws the
        // scale, initializes the background arcs and sets the progress arcs.
        var centerColor = config.BackgroundInside;
        var edgeColor = config.BackgroundOutside;

        // Update gradients
        RainbowGradientCenter.Color = centerColor;
        RainbowGradientEdge.Color = edgeColor;

        // Border
        RainbowBorder.Color = config.BorderColor;

        // Needle gradients (white and gray)
        RainbowNeedleGradient1.Color = Colors.White;
        // The second needle stop is a fixed gray, independent of NeedleColor, so the Rainbow
        // needle stays neutral against the colored scale.
        RainbowNeedleGradient2.Color = Color.FromRgb(0xbb, 0xbb, 0xbb);

        // Shadow colors
        RainbowNeedleShadow1.Fill = new SolidColorBrush(Color.FromArgb(136, 255, 255, 255));
        RainbowNeedleShadow2.Fill = new SolidColorBrush(Color.FromArgb(85, 255, 255, 255));
        RainbowShadowCanvas1.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Hidden;
        RainbowShadowCanvas2.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Hidden;
        NormalizeShadowsToNeedle(MeterDesignType.Rainbow,
            RainbowShadowCanvas2, RainbowNeedleMain,
            RainbowNeedleShadow1, RainbowNeedleShadow2, config.NeedleColor);

        // Shaft
        RainbowShaftFill.Color = centerColor;
        RainbowShaftStroke.Color = Colors.White;

        // Text
        RainbowModeText.Foreground = new SolidColorBrush(config.ModeColor);
        RainbowValueText.Foreground = new SolidColorBrush(Colors.White);

        // Draw scale
        DrawRainbowScale(config);

        // Initialize background arcs
        InitializeBackgroundArcs(config);

        // Update progress arcs
        UpdateProgressArcs(config, _targetValue);
    }

    /// <summary>
    /// Splits the needle's sweep into seven equal arcs of radius 42, each stroked with
    /// RainbowColors[i] and given a matching glow. Arc 0 starts at NeedleStartAngle and arc 6 ends
    /// at NeedleEndAngle.
    /// </summary>
    private void DrawRainbowArcs(MeterConfiguration config)
    {
        RainbowArcCanvas.Children.Clear();
        double angleRange = config.NeedleEndAngle - config.NeedleStartAngle;
        double startAngle = config.NeedleStartAngle;
        double arcRadius = 42;

        for (int i = 0; i < 7; i++)
        {
            // Each arc covers one seventh of 0 to 100. Example with a start angle of -135 and a
            // range of 270: arc 0 runs from -135 to about -96.4 degrees.
            double startFrac = i * 100.0 / 7;
            double endFrac = (i + 1) * 100.0 / 7;
            double arcStart = startAngle + startFrac / 100.0 * angleRange;
            double arcEnd = startAngle + endFrac / 100.0 * angleRange;

            // Subtracting 90 degrees converts the needle convention (0 is up, clockwise) into the
            // cosine and sine convention (0 is right). This way the arc endpoints line up with the
            // scale ticks at the same values.
            double rad1 = (arcStart - 90) * Math.PI / 180;
            double rad2 = (arcEnd - 90) * Math.PI / 180;
            double x1 = 50 + Math.Cos(rad1) * arcRadius;
            double y1 = 50 + Math.Sin(rad1) * arcRadius;
            double x2 = 50 + Math.Cos(rad2) * arcRadius;
            double y2 = 50 + Math.Sin(rad2) * arcRadius;

            var geometry = new PathGeometry();
            var figure = new PathFigure { StartPoint = new System.Windows.Point(x1, y1) };
            // The large-arc flag is false, so each arc takes the short way between its endpoints.
            // That matches the intended arc only while a seventh of the range is under 180
            // degrees.
            figure.Segments.Add(new ArcSegment(
                new System.Windows.Point(x2, y2),
                new System.Windows.Size(arcRadius, arcRadius),
                0, false, SweepDirection.Clockwise, true));
            geometry.Figures.Add(figure);

            var arc = new System.Windows.Shapes.Path
            {
                Data = geometry,
                Stroke = new SolidColorBrush(RainbowColors[i]),
                StrokeThickness = 3,
                Effect = new DropShadowEffect
                {
                    Color = RainbowColors[i],
                    BlurRadius = 4,
                    ShadowDepth = 0,
                    Opacity = 0.5
                }
            };

            RainbowArcCanvas.Children.Add(arc);
        }
    }

    /// <summary>
    /// Draws 21 ticks every 5 units, colored by which of seven bands of the 0 to 100 range the
    /// value falls in. Major ticks at multiples of 20 are larger and more opaque.
    /// </summary>
    private void DrawRainbowScale(MeterConfiguration config)
    {
        RainbowScaleCanvas.Children.Clear();

        double angleRange = config.NeedleEndAngle - config.NeedleStartAngle;
        double startAngle = config.NeedleStartAngle;
        double tickRadius = 42;

        for (double i = 0; i <= 100; i += 5)
        {
            // 14.3 is roughly 100 / 7, so the band is the truncated quotient. Example: 85 / 14.3 ≈
            // 5.94 gives band 5, and 100 / 14.3 ≈ 6.99 gives band 6. The Min keeps the index no
            // higher than 6.
            int segment = Math.Min(6, (int)(i / 14.3));
            bool major = i % 20 == 0;

            var tick = new Rectangle
            {
                Width = major ? 0.8 : 0.3,
                Height = major ? 5 : 2,
                Fill = new SolidColorBrush(RainbowColors[segment]),
                Opacity = major ? 0.95 : 0.5
            };

            var tickGroup = new TransformGroup();
            tickGroup.Children.Add(new TranslateTransform(-tick.Width / 2, -tickRadius));
            tickGroup.Children.Add(new RotateTransform(startAngle + ((i / 100.0) * angleRange)));
            tickGroup.Children.Add(new TranslateTransform(50, 50));
            tick.RenderTransform = tickGroup;

            RainbowScaleCanvas.Children.Add(tick);
        }
    }
}

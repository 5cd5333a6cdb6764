/*
 * Applies a MeterConfiguration to the visuals of each meter design. Each Apply method copies the
 * configured colors into that design's named brushes and gradient stops, and shows or collapses
 * the needle shadow canvases. It then passes the needle and shadow elements to
 * NormalizeShadowsToNeedle and finally rebuilds the design's scale canvas. The Draw...Scale
 * methods clear their canvas and regenerate ticks and digit labels around the point (50, 50),
 * spread between NeedleStartAngle and NeedleEndAngle. SwitchDesign keeps exactly one design root
 * visible through _currentVisibleDesign and calls EnsureDesignLoaded after each switch.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using ManyMeters.Models;

namespace ManyMeters.Controls;

public partial class MeterControl : UserControl
{
    /// <summary>
    /// Positions and sizes the label and value text blocks. Either argument may be null, and that
    /// block is then skipped without touching the other.
    /// </summary>
    private void ApplyTextSettings(MeterConfiguration config, TextBlock labelText, TextBlock valueText)
    {
        // Label/Mode text
        if (labelText != null)
        {
            labelText.Visibility = config.LabelVisible ? Visibility.Visible : Visibility.Collapsed;
            // Left/Top alignment makes the margin below an absolute offset from the parent's
            // top-left corner, so LabelPositionX/Y act as plain coordinates.
            labelText.HorizontalAlignment = HorizontalAlignment.Left;
            labelText.VerticalAlignment = VerticalAlignment.Top;
            labelText.Margin = new Thickness(config.LabelPositionX, config.LabelPositionY, 0, 0);
            
            // Any TextSize value outside Small/Medium/Large falls back to the Small size of 8.
            double fontSize = config.LabelSize switch
            {
                TextSize.Small => 8,
                TextSize.Medium => 10,
                TextSize.Large => 12,
                _ => 8
            };
            labelText.FontSize = fontSize;
        }

        // Value text
        if (valueText != null)
        {
            valueText.Visibility = config.ValueVisible ? Visibility.Visible : Visibility.Collapsed;
            valueText.HorizontalAlignment = HorizontalAlignment.Left;
            valueText.VerticalAlignment = VerticalAlignment.Top;
            // Same Left/Top plus margin scheme as the label, driven by ValuePositionX/Y.
            valueText.Margin = new Thickness(config.ValuePositionX, config.ValuePositionY, 0, 0);
            
            // Same size table as the label: Small 8, Medium 10, Large 12, anything else 8.
            double fontSize = config.ValueSize switch
            {
                TextSize.Small => 8,
                TextSize.Medium => 10,
                TextSize.Large => 12,
                _ => 8
            };
            valueText.FontSize = fontSize;
        }
    }

    private void SwitchDesign(MeterDesignType designType)
    {
        // Requesting the design that is already current returns here, so EnsureDesignLoaded is not
        // called again for it.
        if (_currentVisibleDesign == designType)
            return;

        // Hide current design
        if (DesignVisuals.TryGetValue(_currentVisibleDesign, out var currentVisual))
        {
            currentVisual.Root.Visibility = Visibility.Collapsed;
        }

        // Show requested design
        if (DesignVisuals.TryGetValue(designType, out var visual))
        {
            visual.Root.Visibility = Visibility.Visible;
        }

        // The field is updated even when the requested design has no visual, so the next switch
        // compares against this value.
        _currentVisibleDesign = designType;

        // Initialize design if needed
        EnsureDesignLoaded(designType);
    }

    /// <summary>
    /// Writes the configured colors into the Classic design's existing gradient stops rather than
    /// creating new brushes, then redraws its scale.
    /// </summary>
    private void ApplyClassicConfiguration(MeterConfiguration config)
    {
        ClassicGradientInside.Color = config.BackgroundInside;
        ClassicGradientOutside.Color = config.BackgroundOutside;

        var needleColor = config.NeedleColor;
        // The lightened needle color fills the third needle gradient stop; the other stops use the
        // raw color or smaller lightening amounts.
        var needleBrushColor = LightenColor(needleColor, 102);

        ClassicNeedleMain.Stroke = new SolidColorBrush(needleColor);
        ClassicNeedleGradient0.Color = needleColor;
        ClassicNeedleGradient1.Color = LightenColor(needleColor, 51);
        ClassicNeedleGradient2.Color = needleBrushColor;
        ClassicNeedleGradient3.Color = LightenColor(needleColor, 34);

        // Both shadows reuse the needle's RGB with alpha 0x88 and 0x55, so the second shadow is
        // fainter than the first.
        ClassicNeedleShadow1.Fill = new SolidColorBrush(Color.FromArgb(0x88, needleColor.R, needleColor.G, needleColor.B));
        ClassicNeedleShadow2.Fill = new SolidColorBrush(Color.FromArgb(0x55, needleColor.R, needleColor.G, needleColor.B));
        // NeedleShadow only toggles the two shadow canvases; the shadow fills are assigned whether
        // or not they are shown.
        ClassicShadowCanvas1.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
        ClassicShadowCanvas2.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
        NormalizeShadowsToNeedle(MeterDesignType.Classic, ClassicShadowCanvas2, ClassicNeedleMain, ClassicNeedleShadow1, ClassicNeedleShadow2, config.NeedleColor);

        var shaftColor = config.ShaftColor;
        // Every shaft stop is derived from ShaftColor: three darkened outer stops, one lightened
        // inner stop and a darkened shadow.
        ClassicShaftOuterHighlight.Color = DarkenColor(shaftColor, 32);
        ClassicShaftOuterMid.Color = DarkenColor(shaftColor, 64);
        ClassicShaftOuterEdge.Color = DarkenColor(shaftColor, 85);
        ClassicShaftInner.Color = LightenColor(shaftColor, 32);
        ClassicShaftShadow.Color = DarkenColor(shaftColor, 16);

        // The outer border stops are darkened and the two middle stops use BorderColor unchanged.
        ClassicBorderGradient1.Color = DarkenColor(config.BorderColor, 68);
        ClassicBorderGradient2.Color = config.BorderColor;
        ClassicBorderGradient3.Color = config.BorderColor;
        ClassicBorderGradient4.Color = DarkenColor(config.BorderColor, 68);

        // Mode and value text share ModeColor.
        ClassicModeText.Foreground = new SolidColorBrush(config.ModeColor);
        ClassicValueText.Foreground = new SolidColorBrush(config.ModeColor);

        // The scale is regenerated on every apply so tick colors follow the new RedZone and scale
        // colors.
        DrawClassicScale(config);
    }

    private void ApplyModernConfiguration(MeterConfiguration config)
    {
        // The background here is a solid fill from BackgroundOutside alone; BackgroundInside is
        // not read by this method.
        ModernBackground.Fill = new SolidColorBrush(config.BackgroundOutside);

        var needleColor = config.NeedleColor;
        var needleBrushColor = LightenColor(needleColor, 68);

        // The needle body and, further down, the shaft are both filled with the same lightened
        // needle color.
        ModernNeedleMain.Fill = new SolidColorBrush(needleBrushColor);
        // Modern shadows use stronger alphas (0xB0 and 0x50) than the other designs.
        ModernNeedleShadow1.Fill = new SolidColorBrush(Color.FromArgb(0xB0, needleColor.R, needleColor.G, needleColor.B));
        ModernNeedleShadow2.Fill = new SolidColorBrush(Color.FromArgb(0x50, needleColor.R, needleColor.G, needleColor.B));
        ModernShadowCanvas1.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
        ModernShadowCanvas2.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
        NormalizeShadowsToNeedle(MeterDesignType.Modern, ModernShadowCanvas2, ModernNeedleMain, ModernNeedleShadow1, ModernNeedleShadow2, config.NeedleColor);

        ModernShaft.Fill = new SolidColorBrush(needleBrushColor);

        ModernModeText.Foreground = new SolidColorBrush(config.ModeColor);
        ModernValueText.Foreground = new SolidColorBrush(config.ModeColor);

        DrawModernScale(config);
    }

    /// <summary>
    /// Unlike Classic, Vortex builds new gradient brushes on each apply instead of updating named
    /// gradient stops.
    /// </summary>
    private void ApplyVortexConfiguration(MeterConfiguration config)
    {
        // Radial background: BackgroundInside at the center, BackgroundOutside at 70% of the
        // radius, and a darkened outside color at the rim.
        var bgGradient = new RadialGradientBrush(
            new GradientStopCollection
            {
                new GradientStop(config.BackgroundInside, 0),
                new GradientStop(config.BackgroundOutside, 0.7),
                new GradientStop(DarkenColor(config.BackgroundOutside, 16), 1)
            });
        VortexBackground.Fill = bgGradient;

        var needleColor = config.NeedleColor;
        var needleBrushColor = LightenColor(needleColor, 102);

        VortexNeedleMain.Stroke = new SolidColorBrush(Color.FromArgb(0x77, needleColor.R, needleColor.G, needleColor.B));
        // The vertical gradient runs from the top to the bottom of the needle's bounds, with the
        // raw color at both ends and lighter stops at 0.3 and 0.7.
        VortexNeedleMain.Fill = new LinearGradientBrush(
            new GradientStopCollection
            {
                new GradientStop(needleColor, 0),
                new GradientStop(LightenColor(needleColor, 51), 0.3),
                new GradientStop(needleBrushColor, 0.7),
                new GradientStop(needleColor, 1)
            },
            new Point(0.5, 0),
            new Point(0.5, 1));

        VortexNeedleShadow1.Fill = new SolidColorBrush(Color.FromArgb(0x88, needleColor.R, needleColor.G, needleColor.B));
        VortexNeedleShadow2.Fill = new SolidColorBrush(Color.FromArgb(0x55, needleColor.R, needleColor.G, needleColor.B));
        VortexShadowCanvas1.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
        VortexShadowCanvas2.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
        NormalizeShadowsToNeedle(MeterDesignType.Vortex, VortexShadowCanvas2, VortexNeedleMain, VortexNeedleShadow1, VortexNeedleShadow2, config.NeedleColor);

        var shaftColor = config.ShaftColor;
        VortexShaft.Fill = new RadialGradientBrush(
            new GradientStopCollection
            {
                new GradientStop(LightenColor(shaftColor, 51), 0),
                new GradientStop(shaftColor, 0.5),
                new GradientStop(DarkenColor(shaftColor, 48), 1)
            })
        {
            // Moving the gradient origin up and to the left shifts the lightest part of the shaft
            // gradient toward that corner.
            GradientOrigin = new Point(0.3, 0.3)
        };

        VortexModeText.Foreground = new SolidColorBrush(config.ModeColor);
        VortexValueText.Foreground = new SolidColorBrush(config.ModeColor);

        DrawVortexScale(config);
    }

    /// <summary>
    /// Same steps as ApplyClassicConfiguration applied to the ClassicCustom elements, except for
    /// the shaft colors.
    /// </summary>
    private void ApplyClassicCustomConfiguration(MeterConfiguration config)
    {
        ClassicCustomGradientInside.Color = config.BackgroundInside;
        ClassicCustomGradientOutside.Color = config.BackgroundOutside;

        var needleColor = config.NeedleColor;
        var needleBrushColor = LightenColor(needleColor, 102);

        ClassicCustomNeedleMain.Stroke = new SolidColorBrush(needleColor);
        ClassicCustomNeedleGradient0.Color = needleColor;
        ClassicCustomNeedleGradient1.Color = LightenColor(needleColor, 51);
        ClassicCustomNeedleGradient2.Color = needleBrushColor;
        ClassicCustomNeedleGradient3.Color = LightenColor(needleColor, 34);

        ClassicCustomNeedleShadow1.Fill = new SolidColorBrush(Color.FromArgb(0x88, needleColor.R, needleColor.G, needleColor.B));
        ClassicCustomNeedleShadow2.Fill = new SolidColorBrush(Color.FromArgb(0x55, needleColor.R, needleColor.G, needleColor.B));
        ClassicCustomShadowCanvas1.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
        ClassicCustomShadowCanvas2.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
        NormalizeShadowsToNeedle(MeterDesignType.ClassicCustom, ClassicCustomShadowCanvas2, ClassicCustomNeedleMain, ClassicCustomNeedleShadow1, ClassicCustomNeedleShadow2, config.NeedleColor);

        ClassicCustomShaftInner.Color = config.ShaftColor;
        // This is the only DarkenColor call in the file that takes a third argument.
        ClassicCustomShaftShadow.Color = DarkenColor(config.ShaftColor, 32, 16);
        ClassicCustomShaftOuter.Fill = new SolidColorBrush(DarkenColor(config.ShaftColor, 48));

        ClassicCustomBorderGradient1.Color = DarkenColor(config.BorderColor, 68);
        ClassicCustomBorderGradient2.Color = config.BorderColor;
        ClassicCustomBorderGradient3.Color = config.BorderColor;
        ClassicCustomBorderGradient4.Color = DarkenColor(config.BorderColor, 68);

        ClassicCustomModeText.Foreground = new SolidColorBrush(config.ModeColor);
        ClassicCustomValueText.Foreground = new SolidColorBrush(config.ModeColor);

        DrawClassicCustomScale(config);
    }

    /// <summary>
    /// Rebuilds the Classic scale: 51 ticks at every 2 units from 0 to 100 and 11 labels from 0 to
    /// 10. Clearing first keeps repeated applies from stacking old ticks.
    /// </summary>
    private void DrawClassicScale(MeterConfiguration config)
    {
        ClassicScaleCanvas.Children.Clear();

        var redZone = config.RedZone;
        // The angle range may be negative if the end angle is smaller than the start angle; the
        // ticks then run counter-clockwise.
        var angleRange = config.NeedleEndAngle - config.NeedleStartAngle;
        var startAngle = config.NeedleStartAngle;

        for (double i = 0; i <= 100; i += 2)
        {
            var tick = new System.Windows.Shapes.Rectangle();

            // Every fifth tick (0, 10, …, 100) is a major tick with an outline. The other 40 are
            // thinner minor ticks with a darkened fill.
            if (i % 10 == 0)
            {
                tick.Width = 3;
                tick.Height = 6;
                // A tick turns red once its value reaches RedZone. For example, RedZone 80 colors
                // the ticks 80 through 100.
                tick.Fill = new SolidColorBrush(i >= redZone ? config.ScaleRed : config.ScaleWhite);
                tick.Stroke = new SolidColorBrush(Color.FromArgb(0x80, 0x33, 0x33, 0x33));
                tick.StrokeThickness = 0.9;
            }
            else
            {
                tick.Width = 0.5;
                tick.Height = 4;
                tick.Fill = new SolidColorBrush(i >= redZone ? DarkenColor(config.ScaleRed, 32) : DarkenColor(config.ScaleWhite, 32));
            }

            var transformGroup = new TransformGroup();
            // Centers the tick horizontally on the origin and lifts it above it. For a major tick,
            // 1.5 − 40 − 6 = −44.5, so it spans radius 38.5 to 44.5. A minor tick spans 39.75 to
            // 43.75.
            transformGroup.Children.Add(new TranslateTransform(-tick.Width / 2, tick.Width / 2 - 40 - tick.Height));
            // Rotates about the origin before the final move to (50, 50). With a start of −135 and
            // an end of 135, i = 50 gives 0°, which points straight up.
            transformGroup.Children.Add(new RotateTransform(startAngle + i / 100 * angleRange));
            transformGroup.Children.Add(new TranslateTransform(50, 50));
            tick.RenderTransform = transformGroup;

            ClassicScaleCanvas.Children.Add(tick);
        }

        // Value text
        for (var i = 0; i <= 10; i++)
        {
            // The text is laid out at font size 5 and scaled ×2 about its bottom-right corner
            // (origin 1,1), so it renders at size 10 and grows up and to the left from that
            // corner.
            var text = new System.Windows.Controls.TextBlock
            {
                Text = i.ToString(),
                TextAlignment = TextAlignment.Center,
                Foreground = new SolidColorBrush(config.ScaleValue),
                FontSize = 5,
                RenderTransform = new ScaleTransform(2, 2),
                RenderTransformOrigin = new Point(1, 1)
            };

            // Labels use the same angle mapping as the ticks, in steps of one tenth of the range.
            var angle = startAngle + i / 10.0 * angleRange;
            var angleRad = Math.PI * angle / 180.0;
            var radius = 32;
            // With WPF's y axis pointing down, sin for x and −cos for y put 0° at the top and
            // increase clockwise. Angle 0 gives (50, 18) and 90 gives (82, 50).
            var x = Math.Sin(angleRad) * radius + 50;
            var y = -Math.Cos(angleRad) * radius + 50;

            Canvas.SetLeft(text, x);
            Canvas.SetTop(text, y);
            ClassicScaleCanvas.Children.Add(text);
        }
    }

    /// <summary>
    /// Modern draws only 11 uniform 2×8 ticks every 10 units, with no minor ticks and no labels.
    /// </summary>
    private void DrawModernScale(MeterConfiguration config)
    {
        ModernScaleCanvas.Children.Clear();

        var redZone = config.RedZone;
        var angleRange = config.NeedleEndAngle - config.NeedleStartAngle;
        var startAngle = config.NeedleStartAngle;

        for (double i = 0; i <= 100; i += 10)
        {
            var tick = new System.Windows.Shapes.Rectangle
            {
                Width = 2,
                Height = 8,
                Fill = new SolidColorBrush(i >= redZone ? config.ScaleRed : config.ScaleWhite)
            };

            var transformGroup = new TransformGroup();
            // Offset (−1, −42) centers the 2-wide tick and makes it span radius 34 to 42.
            transformGroup.Children.Add(new TranslateTransform(-1, -42));
            transformGroup.Children.Add(new RotateTransform(startAngle + i / 100 * angleRange));
            transformGroup.Children.Add(new TranslateTransform(50, 50));
            tick.RenderTransform = transformGroup;

            ModernScaleCanvas.Children.Add(tick);
        }
    }

    /// <summary>
    /// Same tick and label layout as Classic, but every tick starts at radius 42 and extends inward
    /// by its height.
    /// </summary>
    private void DrawVortexScale(MeterConfiguration config)
    {
        VortexScaleCanvas.Children.Clear();

        var redZone = config.RedZone;
        var angleRange = config.NeedleEndAngle - config.NeedleStartAngle;
        var startAngle = config.NeedleStartAngle;

        for (double i = 0; i <= 100; i += 2)
        {
            var tick = new System.Windows.Shapes.Rectangle();

            if (i % 10 == 0)
            {
                tick.Width = 2;
                tick.Height = 7;
                tick.Fill = new SolidColorBrush(i >= redZone ? config.ScaleRed : config.ScaleWhite);
            }
            else
            {
                tick.Width = 0.8;
                tick.Height = 4;
                // Minor ticks keep the scale color's RGB at alpha 0x60 instead of darkening it.
                tick.Fill = new SolidColorBrush(i >= redZone ? Color.FromArgb(0x60, config.ScaleRed.R, config.ScaleRed.G, config.ScaleRed.B) : Color.FromArgb(0x60, config.ScaleWhite.R, config.ScaleWhite.G, config.ScaleWhite.B));
            }

            var transformGroup = new TransformGroup();
            // The fixed −42 offset aligns the outer ends of all ticks. Major ticks reach inward to
            // radius 35 and minor ticks to 38.
            transformGroup.Children.Add(new TranslateTransform(-tick.Width / 2, -42));
            transformGroup.Children.Add(new RotateTransform(startAngle + i / 100 * angleRange));
            transformGroup.Children.Add(new TranslateTransform(50, 50));
            tick.RenderTransform = transformGroup;

            VortexScaleCanvas.Children.Add(tick);
        }

        // Value text
        for (var i = 0; i <= 10; i++)
        {
            var text = new System.Windows.Controls.TextBlock
            {
                Text = i.ToString(),
                TextAlignment = TextAlignment.Center,
                Foreground = new SolidColorBrush(config.ScaleValue),
                FontSize = 5,
                RenderTransform = new ScaleTransform(2, 2),
                RenderTransformOrigin = new Point(1, 1)
            };

            var angle = startAngle + i / 10.0 * angleRange;
            var angleRad = Math.PI * angle / 180.0;
            var radius = 32;
            var x = Math.Sin(angleRad) * radius + 50;
            var y = -Math.Cos(angleRad) * radius + 50;

            Canvas.SetLeft(text, x);
            Canvas.SetTop(text, y);
            VortexScaleCanvas.Children.Add(text);
        }
    }

    /// <summary>
    /// Same tick geometry, coloring and label placement as DrawClassicScale, drawn on the
    /// ClassicCustom canvas.
    /// </summary>
    private void DrawClassicCustomScale(MeterConfiguration config)
    {
        ClassicCustomScaleCanvas.Children.Clear();

        var redZone = config.RedZone;
        var angleRange = config.NeedleEndAngle - config.NeedleStartAngle;
        var startAngle = config.NeedleStartAngle;

        for (double i = 0; i <= 100; i += 2)
        {
            var tick = new System.Windows.Shapes.Rectangle();

            if (i % 10 == 0)
            {
                tick.Width = 3;
                tick.Height = 6;
                tick.Fill = new SolidColorBrush(i >= redZone ? config.ScaleRed : config.ScaleWhite);
                tick.Stroke = new SolidColorBrush(Color.FromArgb(0x80, 0x33, 0x33, 0x33));
                tick.StrokeThickness = 0.9;
            }
            else
            {
                tick.Width = 0.5;
                tick.Height = 4;
                tick.Fill = new SolidColorBrush(i >= redZone ? DarkenColor(config.ScaleRed, 32) : DarkenColor(config.ScaleWhite, 32));
            }

            var transformGroup = new TransformGroup();
            // Same offset formula as Classic: major ticks span radius 38.5 to 44.5 and minor ticks
            // 39.75 to 43.75.
            transformGroup.Children.Add(new TranslateTransform(-tick.Width / 2, tick.Width / 2 - 40 - tick.Height));
            transformGroup.Children.Add(new RotateTransform(startAngle + i / 100 * angleRange));
            transformGroup.Children.Add(new TranslateTransform(50, 50));
            tick.RenderTransform = transformGroup;

            ClassicCustomScaleCanvas.Children.Add(tick);
        }

        // Value text
        for (var i = 0; i <= 10; i++)
        {
            var text = new System.Windows.Controls.TextBlock
            {
                Text = i.ToString(),
                TextAlignment = TextAlignment.Center,
                Foreground = new SolidColorBrush(config.ScaleValue),
                FontSize = 5,
                RenderTransform = new ScaleTransform(2, 2),
                RenderTransformOrigin = new Point(1, 1)
            };

            // 0 to 10 mapped across the needle range. With a start of −135 and a range of 270, the
            // label 5 sits at 0°, which is the top.
            var angle = startAngle + i / 10.0 * angleRange;
            var angleRad = Math.PI * angle / 180.0;
            var radius = 32;
            var x = Math.Sin(angleRad) * radius + 50;
            var y = -Math.Cos(angleRad) * radius + 50;

            Canvas.SetLeft(text, x);
            Canvas.SetTop(text, y);
            ClassicCustomScaleCanvas.Children.Add(text);
        }
    }

    /// <summary>
    /// Neon draws most of its chrome from ModeColor: the glow, border, grid lines, shaft and text.
    /// The needle uses lightened needle colors.
    /// </summary>
    private void ApplyNeonConfiguration(MeterConfiguration config)
    {
        var needleColor = config.NeedleColor;
        var modeColor = config.ModeColor;
        var needleHighlight = LightenColor(needleColor, 85);

        NeonNeedleColor.Color = needleHighlight;
        // The needle border is lightened twice, once to get the highlight and again from it.
        NeonNeedleBorder.Color = LightenColor(needleHighlight, 85);

        // The shadows use the raw needle RGB at alpha 0x66 and 0x33, not the lightened highlight.
        NeonNeedleShadow1.Fill = new SolidColorBrush(Color.FromArgb(0x66, needleColor.R, needleColor.G, needleColor.B));
        NeonNeedleShadow2.Fill = new SolidColorBrush(Color.FromArgb(0x33, needleColor.R, needleColor.G, needleColor.B));
        NeonShadowCanvas1.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
        NeonShadowCanvas2.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
        NormalizeShadowsToNeedle(MeterDesignType.Neon, NeonShadowCanvas2, NeonNeedleMain, NeonNeedleShadow1, NeonNeedleShadow2, config.NeedleColor);

        NeonGlowOuter.Color = modeColor;
        NeonBorder.Color = modeColor;
        NeonGrid1.Stroke = new SolidColorBrush(modeColor);
        NeonGrid2.Stroke = new SolidColorBrush(modeColor);
        NeonGrid3.Stroke = new SolidColorBrush(modeColor);
        // The inner shaft is ModeColor lightened, and the outer shaft is ModeColor unchanged.
        NeonShaftInner.Color = LightenColor(modeColor, 136);
        NeonShaftOuter.Color = modeColor;

        NeonModeText.Foreground = new SolidColorBrush(modeColor);
        NeonValueText.Foreground = new SolidColorBrush(modeColor);

        // DrawNeonScale rebuilds the Neon ticks last, after all colors are set.
        DrawNeonScale(config);
    }

    /// <summary>
    /// All three background stops derive from BackgroundInside, darkening toward the edge;
    /// BackgroundOutside is not read here.
    /// </summary>
    private void ApplyGaugeConfiguration(MeterConfiguration config)
    {
        GaugeGradientCenter.Color = config.BackgroundInside;
        GaugeGradientMid.Color = DarkenColor(config.BackgroundInside, 51);
        GaugeGradientEdge.Color = DarkenColor(config.BackgroundInside, 85);

        var needleColor = config.NeedleColor;
        var needleBrushColor = LightenColor(needleColor, 102);

        GaugeNeedleGradient1.Color = needleColor;
        GaugeNeedleGradient2.Color = LightenColor(needleColor, 51);
        GaugeNeedleGradient3.Color = needleBrushColor;
        GaugeNeedleGradient4.Color = LightenColor(needleColor, 34);
        // The needle border uses the unmodified needle color, while the fill stops lighten it.
        GaugeNeedleBorder.Color = needleColor;

        GaugeNeedleShadow1.Fill = new SolidColorBrush(Color.FromArgb(0x88, needleColor.R, needleColor.G, needleColor.B));
        GaugeNeedleShadow2.Fill = new SolidColorBrush(Color.FromArgb(0x55, needleColor.R, needleColor.G, needleColor.B));
        GaugeShadowCanvas1.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
        GaugeShadowCanvas2.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
        NormalizeShadowsToNeedle(MeterDesignType.Gauge, GaugeShadowCanvas2, GaugeNeedleMain, GaugeNeedleShadow1, GaugeNeedleShadow2, config.NeedleColor);

        GaugeModeText.Foreground = new SolidColorBrush(config.ModeColor);
        GaugeValueText.Foreground = new SolidColorBrush(config.ModeColor);

        // DrawGaugeScale regenerates the Gauge scale from the same config.
        DrawGaugeScale(config);
    }
}

/*
 * Restyles five of the meter's dial designs from a MeterConfiguration and rebuilds their scale
 * marks. Each Apply*Configuration method recolors that design's needle gradient stops, shadow
 * fills and texts, shows or hides its two shadow canvases, passes the needle and shadows to
 * NormalizeShadowsToNeedle, and ends by calling its Draw*Scale method; Sport also redraws its
 * red-zone wedge first. The Draw* methods share one geometry: a 100-unit box centred on (50,50),
 * progress as a 0–100 percentage, and angle = NeedleStartAngle + percent/100 × (NeedleEndAngle −
 * NeedleStartAngle), in degrees clockwise from straight up. Every mark at or past RedZone percent
 * is drawn in ScaleRed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using ManyMeters.Models;

namespace ManyMeters.Controls;

/// <summary>
/// 六种指针表盘设计控件
/// </summary>
public partial class MeterControl : UserControl
{
    /// <summary>
    /// 应用赛车仪表配置
    /// </summary>
    private void ApplySportConfiguration(MeterConfiguration config)
    {
        // 背景颜色（外圈生效）
        SportBackground.Fill = new SolidColorBrush(config.BackgroundOutside);

        // 更新红区弧线（使用 SVG 路径）
        UpdateSportRedZoneArc(config);

        // 更新指针颜色
        var baseColor = config.NeedleColor;
        // The three needle gradient stops all come from one base color: LightenColor with 119,
        // LightenColor with 51, then the base itself. The 119 result is kept in a variable because
        // the first shadow reuses it.
        var lightColor = LightenColor(baseColor, 119);
        SportNeedleGradient1.Color = lightColor;
        SportNeedleGradient2.Color = LightenColor(baseColor, 51);
        SportNeedleGradient3.Color = baseColor;

        // 更新指针阴影
        SportNeedleShadow1.Fill = new SolidColorBrush(
            Color.FromArgb(136, lightColor.R, lightColor.G, lightColor.B));
        // The second shadow is tinted from the LightenColor(baseColor, 51) result at alpha 85,
        // against alpha 136 for the first, so the second shadow layer is fainter.
        SportNeedleShadow2.Fill = new SolidColorBrush(
            Color.FromArgb(85, LightenColor(baseColor, 51).R, LightenColor(baseColor, 51).G, LightenColor(baseColor, 51).B));

        // 更新指针阴影可见性
        SportShadowCanvas1.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Hidden;
        // Hidden, unlike Collapsed, keeps the shadow canvases in layout, so toggling NeedleShadow
        // does not move other elements. The shadow fills above are set whether or not the shadows
        // are shown.
        SportShadowCanvas2.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Hidden;
        // Called after the shadow fills are assigned. It receives the second shadow canvas, the
        // main needle, both shadow shapes of this design and the raw NeedleColor rather than the
        // lightened stops.
        NormalizeShadowsToNeedle(MeterDesignType.Sport, SportShadowCanvas2, SportNeedleMain,
            SportNeedleShadow1, SportNeedleShadow2, config.NeedleColor);

        // 更新文本颜色
        SportModeText.Foreground = new SolidColorBrush(config.ModeColor);
        // In the Sport design both the mode text and the value text take ModeColor; ScaleValue is
        // used only for the numeric labels drawn by DrawSportScale.
        SportValueText.Foreground = new SolidColorBrush(config.ModeColor);

        // 绘制刻度
        DrawSportScale(config);
    }

    /// <summary>
    /// 更新赛车仪表红区弧线
    /// </summary>
    private void UpdateSportRedZoneArc(MeterConfiguration config)
    {
        // 计算红区起始角度以及弧线起点和终点的坐标
        double centerX = 50;
        // The wedge is laid out in the same 100-unit box as the scale marks, with its centre at
        // (50,50) and a radius of 40.
        double centerY = 50;
        double radius = 40;

        // 使用配置中的起止角度
        double totalRange = config.NeedleEndAngle - config.NeedleStartAngle;
        // RedZone is a percentage of the needle sweep. With a start of -135°, an end of 135° and
        // RedZone 80, totalRange is 270 and the wedge starts at -135 + 0.8 × 270 = 81°, running to
        // the sweep end at 135°.
        double redZonePercent = config.RedZone / 100.0;
        double redZoneStartAngle = config.NeedleStartAngle + (redZonePercent * totalRange);
        double redZoneEndAngle = config.NeedleEndAngle;

        // 计算弧线的坐标
        double startRad = redZoneStartAngle * Math.PI / 180.0;
        double endRad = redZoneEndAngle * Math.PI / 180.0;

        // Angle 0 points straight up and angles grow clockwise, because x uses sine and y
        // subtracts cosine on a downward y axis. For 81° this gives roughly (89.51, 43.74), and
        // for 135° roughly (78.28, 78.28).
        double x1 = centerX + radius * Math.Sin(startRad);
        double y1 = centerY - radius * Math.Cos(startRad);
        double x2 = centerX + radius * Math.Sin(endRad);
        double y2 = centerY - radius * Math.Cos(endRad);

        // The arc command needs the large-arc flag when the red span exceeds 180°. In the example
        // the span is 54°, so the flag is 0. The sweep flag in the path is fixed at 1, the
        // clockwise direction that matches increasing angles.
        int largeArcFlag = (redZoneEndAngle - redZoneStartAngle) > 180 ? 1 : 0;

        // 生成 SVG 路径
        string pathData = FormattableString.Invariant($"M {centerX},{centerY} L {x1:F2},{y1:F2} A {radius},{radius} 0 {largeArcFlag} 1 {x2:F2},{y2:F2} Z");
        // The path moves to the centre, draws a line to the arc start, arcs to the sweep end and
        // closes back to the centre, which gives a filled pie wedge. Invariant formatting keeps
        // '.' as the decimal separator in any culture, so Geometry.Parse can read the string.
        // Endpoints are rounded to two decimals.
        SportRedZoneArc.Data = Geometry.Parse(pathData);
    }

    /// <summary>
    /// 绘制霓虹灯表位置刻度
    /// </summary>
    private void DrawNeonScale(MeterConfiguration config)
    {
        // Clearing first makes the method repeatable: each call replaces the marks instead of
        // stacking new ones on top of the old ones.
        NeonScaleCanvas.Children.Clear();

        int redZone = config.RedZone;
        double range = config.NeedleEndAngle - config.NeedleStartAngle;
        double startAngle = config.NeedleStartAngle;

        var modeColor = config.ModeColor;

        // Steps of 5 give 21 marks at 0, 5, …, 100. The steps are whole numbers, so the double
        // stays exact and the % tests below are reliable.
        for (double i = 0; i <= 100; i += 5)
        {
            // Every tenth percent (11 marks) becomes a larger 2.5×8 tick, and the rest are 1.5×5.
            // With RedZone 80, the ticks at 80, 85, 90, 95 and 100 take ScaleRed. A RedZone above
            // 100 leaves no tick red, and 0 or below makes every tick red.
            var marker = new Rectangle
            {
                Width = i % 10 == 0 ? 2.5 : 1.5,  // 刻度强化
                Height = i % 10 == 0 ? 8 : 5,       // 刻度强化
                Fill = new SolidColorBrush(i >= redZone ? config.ScaleRed : modeColor)
            };

            // 添加阴影效果（每2个刻度，无动画）
            if (i % 10 == 0)
            {
                // Only the larger ticks get a glow. ShadowDepth 0 keeps the glow centred on the
                // tick, and it uses the tick's own color.
                marker.Effect = new System.Windows.Media.Effects.DropShadowEffect
                {
                    Color = i >= redZone ? config.ScaleRed : modeColor,
                    BlurRadius = 6,
                    ShadowDepth = 0,
                    Opacity = 0.8
                };
            }

            var transform = new TransformGroup();
            // No Canvas.SetLeft is given, so each rectangle sits at the canvas origin and the
            // transforms alone place it. In this order, the tick is first centred on the vertical
            // axis with its outer end 42 units above the origin, then rotated about the origin,
            // then moved to the dial centre (50,50). Reordering these steps would rotate the tick
            // about a different point.
            transform.Children.Add(new TranslateTransform(-marker.Width / 2, -42));  // 刻度位置调整48-6=42
            // With a start of -135° and a range of 270°, i = 50 gives 0°, a tick pointing straight
            // up, and i = 100 gives 135°.
            transform.Children.Add(new RotateTransform(startAngle + (i / 100.0) * range));
            transform.Children.Add(new TranslateTransform(50, 50));

            marker.RenderTransform = transform;
            NeonScaleCanvas.Children.Add(marker);
        }
    }

    /// <summary>
    /// 绘制仪表盘位置刻度
    /// </summary>
    private void DrawGaugeScale(MeterConfiguration config)
    {
        // Clearing also removes the number labels, because they share this canvas with the ticks.
        GaugeScaleCanvas.Children.Clear();

        int redZone = config.RedZone;
        double range = config.NeedleEndAngle - config.NeedleStartAngle;
        double startAngle = config.NeedleStartAngle;

        // Steps of 2 give 51 marks, and the multiples of 10 among them become the 11 major ticks.
        for (double i = 0; i <= 100; i += 2)
        {
            var marker = new Rectangle();

            if (i % 10 == 0)
            {
                // 主刻度
                marker.Width = 3.5;
                marker.Height = 7;
                marker.Fill = new SolidColorBrush(i >= redZone ? config.ScaleRed : config.ScaleWhite);
                // Only the major ticks get an outline, which is black at alpha 170.
                marker.Stroke = new SolidColorBrush(Color.FromArgb(170, 0, 0, 0));
                marker.StrokeThickness = 1;
            }
            else if (i % 5 == 0)
            {
                // 次刻度
                marker.Width = 2;
                marker.Height = 5;
                marker.Fill = new SolidColorBrush(i >= redZone ? DarkenColor(config.ScaleRed, 51) : DarkenColor(config.ScaleWhite, 51));
            }
            else
            {
                // 辅助刻度
                marker.Width = 1;
                // Ticks that are not multiples of 10 fall through to this 1×3 size and are
                // darkened by 85 from ScaleRed or ScaleWhite. With RedZone 75, the first red tick
                // is at 76, because the 2-step grid skips 75.
                marker.Height = 3;
                marker.Fill = new SolidColorBrush(i >= redZone ? DarkenColor(config.ScaleRed, 85) : DarkenColor(config.ScaleWhite, 85));
            }

            var transform = new TransformGroup();
            // Ticks here end 39 units from the centre, so a 7-unit major tick spans radius 32 to
            // 39.
            transform.Children.Add(new TranslateTransform(-marker.Width / 2, -39));  // 刻度位置调整45-6=39
            transform.Children.Add(new RotateTransform(startAngle + (i / 100.0) * range));
            transform.Children.Add(new TranslateTransform(50, 50));

            marker.RenderTransform = transform;
            GaugeScaleCanvas.Children.Add(marker);
        }

        // 绘制数字刻度（绘制刻度的内侧，远离盘面边缘）- 从零开始
        for (int num = 0; num <= 10; num++)
        {
            // The TextBlock is laid out at its natural size w×h with its top-left at (x, y).
            // Scaling by 2.2 about its bottom-right corner (origin (1,1)) puts the rendered centre
            // at x + w(1 − 2.2/2) = x − 0.1w, and likewise for y, so each label is drawn roughly
            // centred on its point.
            var textBlock = new TextBlock
            {
                Text = num.ToString(),
                TextAlignment = TextAlignment.Center,
                Foreground = new SolidColorBrush(config.ScaleValue),
                FontSize = 4,
                FontWeight = FontWeights.Bold,
                RenderTransform = new ScaleTransform(2.2, 2.2),
                RenderTransformOrigin = new Point(1, 1)
            };

            // At radius 30 the labels sit just inside the inner end of the major ticks, which is
            // at 32.
            double radius = 30;  // 数字更靠近刻度位置（34-4），避免被表盘遮挡
            // Label num uses the same angle as tick i = num × 10, so each number lines up with a
            // major tick.
            double angle = (startAngle + (num / 10.0) * range) * Math.PI / 180;
            double x = Math.Sin(angle) * radius + 50;
            // This follows the same convention as the ticks, with zero straight up and angles
            // growing clockwise. With a start of -135°, label 0 lands near (28.79, 71.21).
            double y = -Math.Cos(angle) * radius + 50;

            Canvas.SetLeft(textBlock, x);
            Canvas.SetTop(textBlock, y);
            GaugeScaleCanvas.Children.Add(textBlock);
        }
    }

    /// <summary>
    /// Rebuilds the Sport scale on SportScaleCanvas: 21 ticks at 5% steps in three sizes, followed
    /// by the even numbers as labels.
    /// </summary>
    private void DrawSportScale(MeterConfiguration config)
    {
        SportScaleCanvas.Children.Clear();

        int redZone = config.RedZone;
        double range = config.NeedleEndAngle - config.NeedleStartAngle;
        double startAngle = config.NeedleStartAngle;

        // 绘制Sport设计的刻度
        for (double i = 0; i <= 100; i += 5)
        {
            var marker = new Rectangle();

            // Multiples of 20 (0, 20, …, 100: six ticks) are large 3×10 ticks with a grey outline.
            // The other multiples of 10 (five ticks) are medium 2×7. The remaining ten are 1.5×5
            // and darkened by 68.
            if (i % 20 == 0)
            {
                // 大刻度
                marker.Width = 3;
                marker.Height = 10;
                marker.Fill = new SolidColorBrush(i >= redZone ? config.ScaleRed : config.ScaleWhite);
                marker.StrokeThickness = 0.5;
                marker.Stroke = new SolidColorBrush(Color.FromArgb(255, 102, 102, 102));
            }
            else if (i % 10 == 0)
            {
                // 中等刻度
                marker.Width = 2;
                marker.Height = 7;
                marker.Fill = new SolidColorBrush(i >= redZone ? config.ScaleRed : config.ScaleWhite);
            }
            else
            {
                // 小刻度
                marker.Width = 1.5;
                marker.Height = 5;
                marker.Fill = new SolidColorBrush(i >= redZone ? DarkenColor(config.ScaleRed, 68) : DarkenColor(config.ScaleWhite, 68));
            }

            var transform = new TransformGroup();
            // The outer end is 42 units from the centre, so a 10-unit large tick reaches in to
            // radius 32, just outside the labels at 31.
            transform.Children.Add(new TranslateTransform(-marker.Width / 2, -42));  // 刻度位置调整48-6=42
            transform.Children.Add(new RotateTransform(startAngle + (i / 100.0) * range));
            transform.Children.Add(new TranslateTransform(50, 50));

            marker.RenderTransform = transform;
            SportScaleCanvas.Children.Add(marker);
        }

        // 绘制数字刻度 - 从零开始
        for (int num = 0; num <= 10; num += 2)
        {
            // Labels 0, 2, …, 10 fall on the angles of the large ticks (num 2 matches i 20).
            // Scaling by exactly 2 about the bottom-right corner centres the rendered text on (x,
            // y), since x + w(1 − 2/2) = x.
            var textBlock = new TextBlock
            {
                Text = num.ToString(),
                TextAlignment = TextAlignment.Center,
                Foreground = new SolidColorBrush(config.ScaleValue),
                FontSize = 5,
                FontWeight = FontWeights.ExtraBold,
                RenderTransform = new ScaleTransform(2, 2),
                RenderTransformOrigin = new Point(1, 1)
            };

            double radius = 31;  // 数字更靠近刻度位置（35-4），避免被表盘遮挡
            double angle = (startAngle + (num / 10.0) * range) * Math.PI / 180;
            double x = Math.Sin(angle) * radius + 50;
            double y = -Math.Cos(angle) * radius + 50;

            Canvas.SetLeft(textBlock, x);
            Canvas.SetTop(textBlock, y);
            SportScaleCanvas.Children.Add(textBlock);
        }
    }

    /// <summary>
    /// The Retro needle fill uses one lightened color (LightenColor with 85). Both shadows use the
    /// unlightened NeedleColor at alpha 136 and 85.
    /// </summary>
    private void ApplyRetroConfiguration(MeterConfiguration config)
    {
        var needleColor = config.NeedleColor;
        var lightColor = LightenColor(needleColor, 85);

        RetroNeedleColor.Color = lightColor;
        RetroNeedleShadow1.Fill = new SolidColorBrush(
            Color.FromArgb(136, needleColor.R, needleColor.G, needleColor.B));
        RetroNeedleShadow2.Fill = new SolidColorBrush(
            Color.FromArgb(85, needleColor.R, needleColor.G, needleColor.B));

        // 更新指针阴影可见性
        RetroShadowCanvas1.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Hidden;
        RetroShadowCanvas2.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Hidden;
        NormalizeShadowsToNeedle(MeterDesignType.Retro, RetroShadowCanvas2, RetroNeedleMain,
            RetroNeedleShadow1, RetroNeedleShadow2, config.NeedleColor);

        // The glow takes ModeColor directly, and the border takes LightenColor(ModeColor, 51).
        RetroGlow.Color = config.ModeColor;
        RetroBorder.Color = LightenColor(config.ModeColor, 51);

        RetroModeText.Foreground = new SolidColorBrush(config.ModeColor);
        // Unlike Sport, the Retro value text uses ScaleValue, the same color as the scale numbers.
        RetroValueText.Foreground = new SolidColorBrush(config.ScaleValue);

        DrawRetroScale(config);
    }

    private void ApplyLuxuryConfiguration(MeterConfiguration config)
    {
        // The background gradient runs from BackgroundInside at the centre to the same color
        // darkened by 32 at the edge. BackgroundOutside is not read in this method.
        LuxuryGradientCenter.Color = config.BackgroundInside;
        LuxuryGradientEdge.Color = DarkenColor(config.BackgroundInside, 32);

        // 三色渐变：深-浅-深
        var baseColor = config.NeedleColor;
        var lightColor = LightenColor(baseColor, 68);
        var darkColor = DarkenColor(baseColor, 34);

        // The dark–light–dark stops use the same dark color at both ends, so the needle shading is
        // symmetric across its width.
        LuxuryNeedleGradient1.Color = darkColor;
        LuxuryNeedleGradient2.Color = lightColor;
        LuxuryNeedleGradient3.Color = darkColor;

        // 更新指针描边颜色（使用比基础颜色更深的颜色）
        LuxuryNeedleMain.Stroke = new SolidColorBrush(DarkenColor(baseColor, 51));

        // The shadows use the base NeedleColor at alpha 136 and 85, the same pair as Retro.
        LuxuryNeedleShadow1.Fill = new SolidColorBrush(
            Color.FromArgb(136, baseColor.R, baseColor.G, baseColor.B));
        LuxuryNeedleShadow2.Fill = new SolidColorBrush(
            Color.FromArgb(85, baseColor.R, baseColor.G, baseColor.B));

        // 更新指针阴影可见性
        LuxuryShadowCanvas1.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Hidden;
        LuxuryShadowCanvas2.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Hidden;
        NormalizeShadowsToNeedle(MeterDesignType.Luxury, LuxuryShadowCanvas2, LuxuryNeedleMain,
            LuxuryNeedleShadow1, LuxuryNeedleShadow2, config.NeedleColor);

        LuxuryModeText.Foreground = new SolidColorBrush(config.ModeColor);
        LuxuryValueText.Foreground = new SolidColorBrush(config.ModeColor);

        DrawLuxuryScale(config);
    }

    private void ApplyEclipseConfiguration(MeterConfiguration config)
    {
        // The Eclipse gradient draws on both backgrounds: BackgroundInside at the centre and
        // BackgroundOutside darkened by 16 at the edge.
        EclipseGradientCenter.Color = config.BackgroundInside;
        EclipseGradientEdge.Color = DarkenColor(config.BackgroundOutside, 16);

        // 三色发光渐变：浅-基础-浅
        var baseColor = config.NeedleColor;
        var lightColor = LightenColor(baseColor, 85);

        // The corona stops go light–base–light, with a fourth stop at LightenColor(baseColor, 51).
        // The lightColor made with 85 is shared with the needle gradient below.
        EclipseCorona1.Color = lightColor;
        EclipseCorona2.Color = baseColor;
        EclipseCorona3.Color = lightColor;
        EclipseCorona4.Color = LightenColor(baseColor, 51);

        // 更新指针渐变颜色（深-浅-深）
        var darkColor = DarkenColor(baseColor, 34);
        EclipseNeedleGradient1.Color = darkColor;
        EclipseNeedleGradient2.Color = lightColor;
        EclipseNeedleGradient3.Color = darkColor;

        // 更新指针描边颜色
        EclipseNeedleMain.Stroke = new SolidColorBrush(DarkenColor(baseColor, 51));

        // 更新阴影颜色
        EclipseNeedleShadow1.Fill = new SolidColorBrush(
            Color.FromArgb(102, baseColor.R, baseColor.G, baseColor.B));
        // The Eclipse shadows are fainter than those of Sport, Retro and Luxury: alpha 102 and 51
        // instead of 136 and 85.
        EclipseNeedleShadow2.Fill = new SolidColorBrush(
            Color.FromArgb(51, baseColor.R, baseColor.G, baseColor.B));

        // 更新指针阴影可见性
        EclipseShadowCanvas1.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Hidden;
        EclipseShadowCanvas2.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Hidden;
        NormalizeShadowsToNeedle(MeterDesignType.Eclipse, EclipseShadowCanvas2, EclipseNeedleMain,
            EclipseNeedleShadow1, EclipseNeedleShadow2, config.NeedleColor);

        EclipseModeText.Foreground = new SolidColorBrush(config.ModeColor);
        EclipseValueText.Foreground = new SolidColorBrush(config.ModeColor);

        DrawEclipseScale(config);
    }

    private void ApplyRacingConfiguration(MeterConfiguration config)
    {
        // 指针渐变【白色】-【亮色】-【基础色】
        var needleColor = config.NeedleColor;
        var whiteColor = LightenColor(needleColor, 119);  // 最亮部分

        RacingNeedleGradient1.Color = whiteColor;           // 白色中心
        RacingNeedleGradient2.Color = LightenColor(needleColor, 51);  // 亮色中间
        RacingNeedleGradient3.Color = needleColor;          // 基础色边缘

        // The Racing shadows use the raw NeedleColor at alpha 102 and 51, like Eclipse, rather
        // than the lightened color that Sport uses.
        RacingNeedleShadow1.Fill = new SolidColorBrush(
            Color.FromArgb(102, needleColor.R, needleColor.G, needleColor.B));
        RacingNeedleShadow2.Fill = new SolidColorBrush(
            Color.FromArgb(51, needleColor.R, needleColor.G, needleColor.B));

        // 更新指针阴影可见性
        RacingShadowCanvas1.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Hidden;
        RacingShadowCanvas2.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Hidden;
        NormalizeShadowsToNeedle(MeterDesignType.Racing, RacingShadowCanvas2, RacingNeedleMain,
            RacingNeedleShadow1, RacingNeedleShadow2, config.NeedleColor);

        // Only the mode text's color is set here; this method recolors no value text.
        RacingModeText.Foreground = new SolidColorBrush(config.ModeColor);

        DrawRacingScale(config);
    }

    private void DrawRetroScale(MeterConfiguration config)
    {
        RetroScaleCanvas.Children.Clear();

        int redZone = config.RedZone;
        double range = config.NeedleEndAngle - config.NeedleStartAngle;
        double startAngle = config.NeedleStartAngle;

        // This uses the same 21 positions and three sizes as Sport. Every size takes full
        // ModeColor or ScaleRed with no darkening. Only the six multiples of 20 glow, with
        // BlurRadius 5 and opacity 0.7.
        for (double i = 0; i <= 100; i += 5)
        {
            var marker = new Rectangle();

            if (i % 20 == 0)
            {
                // 主刻度 - 使用复古风格
                marker.Width = 3;
                marker.Height = 9;
                marker.Fill = new SolidColorBrush(i >= redZone ? config.ScaleRed : config.ModeColor);
            }
            else if (i % 10 == 0)
            {
                // 次刻度
                marker.Width = 2;
                marker.Height = 7;
                marker.Fill = new SolidColorBrush(i >= redZone ? config.ScaleRed : config.ModeColor);
            }
            else
            {
                // 辅助刻度
                marker.Width = 1.5;
                marker.Height = 5;
                marker.Fill = new SolidColorBrush(i >= redZone ? config.ScaleRed : config.ModeColor);
            }

            // 添加发光效果（每4个刻度）
            if (i % 20 == 0)
            {
                marker.Effect = new System.Windows.Media.Effects.DropShadowEffect
                {
                    Color = i >= redZone ? config.ScaleRed : config.ModeColor,
                    BlurRadius = 5,
                    ShadowDepth = 0,
                    Opacity = 0.7
                };
            }

            var transform = new TransformGroup();
            // Ticks end 41 units out, so a 9-unit main tick reaches in to radius 32, level with
            // the labels' radius of 32.
            transform.Children.Add(new TranslateTransform(-marker.Width / 2, -41));  // 刻度位置调整47-6=41
            transform.Children.Add(new RotateTransform(startAngle + (i / 100.0) * range));
            transform.Children.Add(new TranslateTransform(50, 50));

            marker.RenderTransform = transform;
            RetroScaleCanvas.Children.Add(marker);
        }

        // 绘制数字刻度 - 从零开始
        for (int num = 0; num <= 10; num += 2)
        {
            // The even labels 0 to 10 sit at radius 32. The 2.2 scale about the bottom-right
            // corner leaves each rendered centre about 0.1 of the text's size up and to the left
            // of (x, y).
            var textBlock = new TextBlock
            {
                Text = num.ToString(),
                TextAlignment = TextAlignment.Center,
                Foreground = new SolidColorBrush(config.ScaleValue),
                FontSize = 4,
                FontWeight = FontWeights.Bold,
                RenderTransform = new ScaleTransform(2.2, 2.2),
                RenderTransformOrigin = new Point(1, 1)
            };

            double radius = 32;  // 数字更靠近刻度位置（36-4），避免被表盘遮挡
            double angle = (startAngle + (num / 10.0) * range) * Math.PI / 180;
            double x = Math.Sin(angle) * radius + 50;
            double y = -Math.Cos(angle) * radius + 50;

            Canvas.SetLeft(textBlock, x);
            Canvas.SetTop(textBlock, y);
            RetroScaleCanvas.Children.Add(textBlock);
        }
    }

    private void DrawLuxuryScale(MeterConfiguration config)
    {
        LuxuryScaleCanvas.Children.Clear();

        int redZone = config.RedZone;
        double range = config.NeedleEndAngle - config.NeedleStartAngle;
        double startAngle = config.NeedleStartAngle;

        // The 51 positions split into two sizes. The 11 multiples of 10 are outlined 2.5×7 main
        // ticks, and the other 40 are 1×4 ticks darkened by 68.
        for (double i = 0; i <= 100; i += 2)
        {
            var marker = new Rectangle();

            if (i % 10 == 0)
            {
                // 主刻度
                marker.Width = 2.5;
                marker.Height = 7;
                marker.Fill = new SolidColorBrush(i >= redZone ? config.ScaleRed : config.ScaleWhite);
                marker.Stroke = new SolidColorBrush(Color.FromArgb(136, 136, 128, 112));
                marker.StrokeThickness = 0.5;
            }
            else
            {
                // 次刻度
                marker.Width = 1;
                marker.Height = 4;
                marker.Fill = new SolidColorBrush(i >= redZone ? DarkenColor(config.ScaleRed, 68) : DarkenColor(config.ScaleWhite, 68));
            }

            var transform = new TransformGroup();
            // Ticks end 40 units out, so main ticks span radius 33 to 40, and labels at 31 sit
            // just inside them.
            transform.Children.Add(new TranslateTransform(-marker.Width / 2, -40));  // 刻度位置调整46-6=40
            transform.Children.Add(new RotateTransform(startAngle + (i / 100.0) * range));
            transform.Children.Add(new TranslateTransform(50, 50));

            marker.RenderTransform = transform;
            LuxuryScaleCanvas.Children.Add(marker);
        }

        // 绘制数字刻度 - 从零开始
        for (int num = 0; num <= 10; num++)
        {
            // All eleven numbers use Times New Roman at normal weight. Scale 2.3 about the
            // bottom-right corner puts each rendered centre 0.15 of the text size up and to the
            // left of (x, y).
            var textBlock = new TextBlock
            {
                Text = num.ToString(),
                TextAlignment = TextAlignment.Center,
                Foreground = new SolidColorBrush(config.ScaleValue),
                FontSize = 4,
                FontWeight = FontWeights.Normal,
                FontFamily = new FontFamily("Times New Roman"),
                RenderTransform = new ScaleTransform(2.3, 2.3),
                RenderTransformOrigin = new Point(1, 1)
            };

            double radius = 31;  // 数字更靠近刻度位置（35-4），避免被表盘遮挡
            double angle = (startAngle + (num / 10.0) * range) * Math.PI / 180;
            double x = Math.Sin(angle) * radius + 50;
            double y = -Math.Cos(angle) * radius + 50;

            Canvas.SetLeft(textBlock, x);
            Canvas.SetTop(textBlock, y);
            LuxuryScaleCanvas.Children.Add(textBlock);
        }
    }

    private void DrawEclipseScale(MeterConfiguration config)
    {
        EclipseScaleCanvas.Children.Clear();

        int redZone = config.RedZone;
        double range = config.NeedleEndAngle - config.NeedleStartAngle;
        double startAngle = config.NeedleStartAngle;

        for (double i = 0; i <= 100; i += 2)
        {
            var marker = new Rectangle();
            // isRedZone is computed once per mark and used for both the fill and the glow.
            bool isRedZone = i >= redZone;

            // Major marks every 10% get a tight glow (BlurRadius 2, opacity 0.5) in their own fill
            // color. The other 40 marks are 0.8-wide hairlines darkened by 68.
            if (i % 10 == 0)
            {
                // 发光刻度（每10%一个）
                marker.Width = 2;
                marker.Height = 7;
                marker.Fill = new SolidColorBrush(isRedZone ? config.ScaleRed : config.ScaleWhite);
                marker.Effect = new System.Windows.Media.Effects.DropShadowEffect
                {
                    Color = isRedZone ? config.ScaleRed : config.ScaleWhite,
                    BlurRadius = 2,
                    ShadowDepth = 0,
                    Opacity = 0.5
                };
            }
            else
            {
                // 次刻度（每2%一个细线）
                marker.Width = 0.8;
                marker.Height = 4;
                marker.Fill = new SolidColorBrush(isRedZone ? DarkenColor(config.ScaleRed, 68) : DarkenColor(config.ScaleWhite, 68));
            }

            var transform = new TransformGroup();
            // With the outer end at 42 units, the 7-unit majors reach in to 35, so the labels at
            // radius 31 stay clear of them.
            transform.Children.Add(new TranslateTransform(-marker.Width / 2, -42));  // 刻度位置调整48-6=42
            transform.Children.Add(new RotateTransform(startAngle + (i / 100.0) * range));
            transform.Children.Add(new TranslateTransform(50, 50));

            marker.RenderTransform = transform;
            EclipseScaleCanvas.Children.Add(marker);
        }

        // 绘制数字标签（0-10）- 从零开始
        for (int num = 0; num <= 10; num++)
        {
            // These eleven labels use Segoe UI and are sized and placed the same way as the Luxury
            // numbers.
            var textBlock = new TextBlock
            {
                Text = num.ToString(),
                TextAlignment = TextAlignment.Center,
                Foreground = new SolidColorBrush(config.ScaleValue),
                FontSize = 4,
                FontWeight = FontWeights.Normal,
                FontFamily = new FontFamily("Segoe UI"),
                RenderTransform = new ScaleTransform(2.3, 2.3),
                RenderTransformOrigin = new Point(1, 1)
            };

            double radius = 31;  // 数字更靠近刻度位置（35-4），避免被表盘遮挡
            double angle = (startAngle + (num / 10.0) * range) * Math.PI / 180;
            double x = Math.Sin(angle) * radius + 50;
            double y = -Math.Cos(angle) * radius + 50;

            Canvas.SetLeft(textBlock, x);
            Canvas.SetTop(textBlock, y);
            EclipseScaleCanvas.Children.Add(textBlock);
        }
    }
}

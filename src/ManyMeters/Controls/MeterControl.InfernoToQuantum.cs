/*
 * Applies a MeterConfiguration to the Arctic, Midnight, Forge, Phantom and Quantum dial designs,
 * and draws the scale for Inferno. Each Apply method copies config colors into that design's named
 * brushes, gradient stops and text, shows or collapses its two needle-shadow canvases by
 * NeedleShadow, calls NormalizeShadowsToNeedle, and then calls its Draw method. Each Draw method
 * clears one design-specific canvas and rebuilds it. The rebuilt content is tick rectangles for
 * values 0 to 100, plus numeric labels for some designs, placed around the point (50,50) and
 * spread from NeedleStartAngle to NeedleEndAngle. Quantum also redraws a hexagonal lattice and
 * refreshes its progress arcs from the stored _targetValue.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ManyMeters.Models;
using ManyMeters.Services;

namespace ManyMeters.Controls
{
    public partial class MeterControl : UserControl
    {
        /// <summary>
        /// Rebuilds the Inferno dial from two loops: 21 ticks for values 0, 5, ..., 100, then six
        /// labels 0, 2, ..., 10. Tick and label colors run from a yellow-orange RGB ramp to
        /// config.ScaleRed inside the red zone.
        /// </summary>
        private void DrawInfernoScale(MeterConfiguration config)
        {
            // Clearing first matters because this runs on every configuration apply; without it
            // each apply would stack another full set of ticks and labels onto the canvas.
            InfernoScaleCanvas.Children.Clear();
            
            var redZone = config.RedZone;
            // For example, with a start angle of -135 and an end angle of 135 the range is 270, so
            // value 50 lands at -135 + 0.5 * 270 = 0 degrees, pointing straight up from the
            // center.
            var angleRange = config.NeedleEndAngle - config.NeedleStartAngle;
            var startAngle = config.NeedleStartAngle;

            // High-density tick marks (same as classic, but with inferno colors)
            for (double i = 0; i <= 100; i += 5)
            {
                // Hot color gradient (orange to red to dark red)
                var r = (byte)255;
                // Green drops by 2 per scale unit: i=0 gives 255, i=50 gives 155, i=100 gives 55.
                // The Math.Max floor keeps the byte cast non-negative, though it is not reached
                // within 0..100.
                var g = (byte)Math.Max(0, 255 - (i * 2));
                var b = (byte)0;
                
                // The comparison is inclusive, so with RedZone 80 the ticks at 80, 85, 90, 95 and
                // 100 take ScaleRed.
                var isRed = i >= redZone;
                var scaleColor = isRed 
                    ? config.ScaleRed 
                    : Color.FromRgb(r, g, b);

                var marker = new System.Windows.Shapes.Rectangle();
                
                // i is a double, but every value is a multiple of 5 and exact, so % is reliable.
                // Values 0, 20, ..., 100 take the major branch, 10, 30, ..., 90 the medium branch,
                // and 5, 15, ..., 95 the minor branch.
                if (i % 20 == 0)
                {
                    // Major ticks - bold with glow
                    marker.Width = 3;
                    marker.Height = 9;
                    marker.Fill = new SolidColorBrush(scaleColor);
                    marker.Effect = new System.Windows.Media.Effects.DropShadowEffect
                    {
                        Color = scaleColor,
                        BlurRadius = 4,
                        ShadowDepth = 0,
                        Opacity = 0.7
                    };
                }
                else if (i % 10 == 0)
                {
                    // Medium ticks
                    marker.Width = 2;
                    marker.Height = 7;
                    marker.Fill = new SolidColorBrush(scaleColor);
                }
                else
                {
                    // Minor ticks
                    marker.Width = 1.5;
                    marker.Height = 5;
                    // Alpha 204 of 255 keeps the tick's RGB but makes minor ticks roughly 80
                    // percent opaque.
                    marker.Fill = new SolidColorBrush(Color.FromArgb(204, scaleColor.R, scaleColor.G, scaleColor.B));
                }

                // TransformGroup applies its children in order. First the tick is centered on x=0
                // and lifted so it spans y=-41 to -41+Height above the origin. Then it is rotated
                // about that origin, clockwise for positive angles. Finally it is moved so the
                // origin sits at the dial center (50,50). Rotating after the last translate would
                // swing ticks around the canvas corner instead.
                var transforms = new System.Windows.Media.TransformGroup();
                transforms.Children.Add(new System.Windows.Media.TranslateTransform(-marker.Width / 2, -41));
                // Maps value 0..100 linearly onto startAngle..NeedleEndAngle, so value 0 sits at
                // the needle's start angle and 100 at its end.
                transforms.Children.Add(new System.Windows.Media.RotateTransform(startAngle + (i / 100 * angleRange)));
                transforms.Children.Add(new System.Windows.Media.TranslateTransform(50, 50));
                marker.RenderTransform = transforms;

                InfernoScaleCanvas.Children.Add(marker);
            }

            // Numeric labels
            for (int i = 0; i <= 10; i += 2)
            {
                // Use orange/red colors for hot zones
                var r = (byte)255;
                // Labels use a steeper ramp of 25 per label step: label 0 gives green 255, label 4
                // gives 155, label 10 gives 5.
                var g = (byte)Math.Max(0, 255 - (i * 25));
                var b = (byte)0;
                
                // Label i stands for scale value i*10. With RedZone 80, for example, labels 8 and
                // 10 turn red.
                var isRed = i * 10 >= redZone; // 0-10 scale against the configured red zone
                var labelColor = isRed 
                    ? config.ScaleRed 
                    : Color.FromRgb(r, g, b);
                
                // FontSize 4 enlarged by 2.2 renders at about 8.8 units. Origin (1,1) scales about
                // the bottom-right corner, so the enlarged text grows up and to the left of the
                // unscaled box.
                var label = new TextBlock
                {
                    Text = i.ToString(),
                    TextAlignment = TextAlignment.Center,
                    Foreground = new SolidColorBrush(labelColor),
                    FontSize = 4,
                    FontWeight = FontWeights.ExtraBold,
                    RenderTransform = new System.Windows.Media.ScaleTransform(2.2, 2.2),
                    RenderTransformOrigin = new System.Windows.Point(1, 1)
                };

                var radius = 31;
                // Same linear mapping as the ticks, but over 0..10. The 10.0 keeps the division
                // floating-point; integer i/10 would put every label except 10 at the start angle.
                var angle = (startAngle + (i / 10.0 * angleRange));
                var rad = angle * Math.PI / 180;
                // Polar-to-canvas conversion with 0 degrees pointing up and angles turning
                // clockwise, matching the tick rotation. Angle 0 gives (50,19) and angle 90 gives
                // (81,50). Radius 31 keeps labels inside the tick ring at 41.
                var x = Math.Sin(rad) * radius + 50;
                var y = -Math.Cos(rad) * radius + 50;

                // Canvas.SetLeft and SetTop place the label's top-left corner, not its center, at
                // the computed arc point.
                System.Windows.Controls.Canvas.SetLeft(label, x);
                System.Windows.Controls.Canvas.SetTop(label, y);

                InfernoScaleCanvas.Children.Add(label);
            }
        }

        /// <summary>
        /// Pushes the configuration into the Arctic elements and then rebuilds the Arctic scale.
        /// The scale's brushes are built from the color values read at draw time, so they change
        /// only when this runs again.
        /// </summary>
        private void ApplyArcticConfiguration(MeterConfiguration config)
        {
            // Background gradient
            ArcticGradientCenter.Color = config.BackgroundInside;
            // The edge stop is derived from BackgroundInside, so a single config color drives both
            // stops of the background gradient.
            ArcticGradientEdge.Color = DarkenColor(config.BackgroundInside, 32, 0);

            // Needle gradient: dark → light → dark
            var needleBase = config.NeedleColor;
            var needleLight = LightenColor(needleBase, 68);
            var needleDark = DarkenColor(needleBase, 34, 0);
            
            // The first and last stops share needleDark around needleLight, which makes the needle
            // gradient symmetric and darkest at both ends.
            ArcticNeedleGradient1.Color = needleDark;
            ArcticNeedleGradient2.Color = needleLight;
            ArcticNeedleGradient3.Color = needleDark;
            ArcticNeedleStroke.Color = DarkenColor(needleBase, 68, 0);

            // Shadow colors (needle color with reduced opacity)
            ArcticNeedleShadow1.Fill = new SolidColorBrush(Color.FromArgb(136, needleBase.R, needleBase.G, needleBase.B));
            // Both shadows keep the needle's RGB and vary only alpha: 136 and 85, roughly 53 and
            // 33 percent.
            ArcticNeedleShadow2.Fill = new SolidColorBrush(Color.FromArgb(85, needleBase.R, needleBase.G, needleBase.B));

            // Shadow visibility and position (2px offset up/left from needle)
            ArcticShadowCanvas1.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
            // Collapsed, unlike Hidden, also removes the canvases from layout.
            ArcticShadowCanvas2.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
            // This runs whether or not the shadows are visible, so the shadow geometry is already
            // aligned when NeedleShadow is switched back on.
            NormalizeShadowsToNeedle(MeterDesignType.Arctic, ArcticShadowCanvas2, ArcticNeedleMain, ArcticNeedleShadow1, ArcticNeedleShadow2, config.NeedleColor);

            // Text colors (mode for mode, value for value)
            ArcticModeText.Foreground = new SolidColorBrush(config.ModeColor);
            // The value text takes ModeColor as well, so mode and value text always share one
            // color in this design.
            ArcticValueText.Foreground = new SolidColorBrush(config.ModeColor);

            // Scale markers (detailed minimal)
            DrawArcticScale(config);
        }

        /// <summary>
        /// Rebuilds the Arctic scale. It draws 51 ticks every 2 units, with a major tick every 10,
        /// then 11 labels for every integer from 0 to 10. Unlike Inferno, the labels ignore the red
        /// zone and always use ScaleValue.
        /// </summary>
        private void DrawArcticScale(MeterConfiguration config)
        {
            ArcticScaleCanvas.Children.Clear();
            
            var redZone = config.RedZone;
            var angleRange = config.NeedleEndAngle - config.NeedleStartAngle;
            var startAngle = config.NeedleStartAngle;

            // Detailed ticks every 2 units
            for (double i = 0; i <= 100; i += 2)
            {
                var tickRect = new System.Windows.Shapes.Rectangle();

                // Multiples of 2 are exact doubles, so 0, 10, ..., 100 give 11 major ticks and the
                // other 40 are minor.
                if (i % 10 == 0)
                {
                    // Major tick
                    tickRect.Width = 2.5;
                    tickRect.Height = 7;
                    tickRect.Fill = new SolidColorBrush(i >= redZone ? config.ScaleRed : config.ScaleWhite);
                    // Only major ticks get this thin steel outline; minor ticks have fill only.
                    tickRect.Stroke = new SolidColorBrush(Color.FromArgb(136, 96, 128, 160)); // steel color rgba(96,128,160,0.5)
                    tickRect.StrokeThickness = 0.5;
                }
                else
                {
                    // Minor tick
                    tickRect.Width = 1;
                    tickRect.Height = 4;
                    // A minor tick uses a darkened form of the color a major tick would use at the
                    // same value, so the red zone stays visible on minor ticks too.
                    tickRect.Fill = new SolidColorBrush(i >= redZone ? DarkenColor(config.ScaleRed, 68, 0) : DarkenColor(config.ScaleWhite, 68, 0));
                }

                var transforms = new System.Windows.Media.TransformGroup();
                // The tick ring radius here is 40, one unit inside Inferno's 41.
                transforms.Children.Add(new System.Windows.Media.TranslateTransform(-tickRect.Width / 2, -40));
                transforms.Children.Add(new System.Windows.Media.RotateTransform(startAngle + (i / 100 * angleRange)));
                transforms.Children.Add(new System.Windows.Media.TranslateTransform(50, 50));
                tickRect.RenderTransform = transforms;

                ArcticScaleCanvas.Children.Add(tickRect);
            }

            // Numeric labels (0-10)
            for (int i = 0; i <= 10; i++)
            {
                var label = new TextBlock
                {
                    Text = i.ToString(),
                    TextAlignment = TextAlignment.Center,
                    Foreground = new SolidColorBrush(config.ScaleValue),
                    FontSize = 4,
                    FontWeight = FontWeights.Normal,
                    RenderTransform = new System.Windows.Media.ScaleTransform(2.3, 2.3),
                    RenderTransformOrigin = new System.Windows.Point(1, 1)
                };

                // Labels sit at radius 31, with the same polar formula and top-left placement as
                // the Inferno labels.
                var radius = 31;
                var angle = (startAngle + (i / 10.0 * angleRange));
                var rad = angle * Math.PI / 180;
                var x = Math.Sin(rad) * radius + 50;
                var y = -Math.Cos(rad) * radius + 50;

                System.Windows.Controls.Canvas.SetLeft(label, x);
                System.Windows.Controls.Canvas.SetTop(label, y);

                ArcticScaleCanvas.Children.Add(label);
            }
        }

        /// <summary>
        /// Sets the Midnight needle color, two needle shadows and mode-colored text, then redraws
        /// the Midnight scale.
        /// </summary>
        private void ApplyMidnightConfiguration(MeterConfiguration config)
        {
            // Needle (use config color, shadows are part of ControlTemplate)
            var needleColor = config.NeedleColor;
            // The visible needle uses the lightened variant, while the shadow fills below keep the
            // raw NeedleColor RGB.
            MidnightNeedleColor.Color = LightenColor(needleColor, 85);

            // Update shadow colors to match needle
            MidnightNeedleShadow1.Fill = new SolidColorBrush(Color.FromArgb(102, needleColor.R, needleColor.G, needleColor.B));
            // Shadow alphas are 102 and 51, 40 and 20 percent opacity over the needle's RGB.
            MidnightNeedleShadow2.Fill = new SolidColorBrush(Color.FromArgb(51, needleColor.R, needleColor.G, needleColor.B));

            // Shadow visibility and position (2px offset up/left from needle)
            MidnightShadowCanvas1.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
            MidnightShadowCanvas2.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
            // Called even when the shadows are collapsed, as in the other designs.
            NormalizeShadowsToNeedle(MeterDesignType.Midnight, MidnightShadowCanvas2, MidnightNeedleMain, MidnightNeedleShadow1, MidnightNeedleShadow2, config.NeedleColor);

            // Update scale styles: Mode (i.e., CPU) and Value (i.e., 65°C) match
            MidnightModeText.Foreground = new SolidColorBrush(config.ModeColor);
            MidnightValueText.Foreground = new SolidColorBrush(config.ModeColor);

            // Draw scale marks
            DrawMidnightScale(config);
        }

        private void DrawMidnightScale(MeterConfiguration config)
        {
            MidnightScaleCanvas.Children.Clear();
            
            var redZone = config.RedZone;
            var angleRange = config.NeedleEndAngle - config.NeedleStartAngle;
            var startAngle = config.NeedleStartAngle;
            // ModeColor is read once and reused for every tick fill outside the red zone.
            var modeColor = config.ModeColor;

            // Generate tick marks from 0 to 100 (every 5 units)
            for (double i = 0; i <= 100; i += 5)
            {
                // The nested conditionals size the ticks: 0, 20, ..., 100 are 2.5 by 8; 10, 30,
                // ..., 90 are 1.5 by 6; the rest are 1 by 4.
                var marker = new System.Windows.Shapes.Rectangle
                {
                    Width = i % 20 == 0 ? 2.5 : (i % 10 == 0 ? 1.5 : 1),
                    Height = i % 20 == 0 ? 8 : (i % 10 == 0 ? 6 : 4)
                };

                // Determine color: use scale color for red zone, mode color for normal
                var isRed = i >= redZone;
                marker.Fill = new SolidColorBrush(isRed ? config.ScaleRed : modeColor);

                // Add glow/shadow to major ticks
                if (i % 20 == 0)
                {
                    // Outside the red zone, the glow uses the fixed RGB(255,204,68) rather than
                    // modeColor, so glow and fill can differ when ModeColor is changed.
                    marker.Effect = new System.Windows.Media.Effects.DropShadowEffect
                    {
                        Color = isRed ? config.ScaleRed : Color.FromRgb(255, 204, 68),
                        BlurRadius = 4,
                        ShadowDepth = 0,
                        Opacity = 0.6
                    };
                }

                // Apply transforms using TransformGroup for proper positioning
                var transforms = new System.Windows.Media.TransformGroup();
                // Ticks reach out to radius 42 here, and the labels below sit at 32.
                transforms.Children.Add(new System.Windows.Media.TranslateTransform(-marker.Width / 2, -42));
                transforms.Children.Add(new System.Windows.Media.RotateTransform(startAngle + (i / 100 * angleRange)));
                transforms.Children.Add(new System.Windows.Media.TranslateTransform(50, 50));
                marker.RenderTransform = transforms;

                MidnightScaleCanvas.Children.Add(marker);
            }

            // Add numeric labels (0 to 10)
            for (int i = 0; i <= 10; i += 2)
            {
                // Labels always use ScaleValue and never switch to ScaleRed, even inside the red
                // zone.
                var label = new TextBlock
                {
                    Text = i.ToString(),
                    TextAlignment = TextAlignment.Center,
                    Foreground = new SolidColorBrush(config.ScaleValue), // offwhite from config
                    FontSize = 4,
                    FontWeight = FontWeights.Bold,
                    RenderTransform = new System.Windows.Media.ScaleTransform(2.2, 2.2),
                    RenderTransformOrigin = new System.Windows.Point(1, 1)
                };

                // Calculate position on arc
                var radius = 32;
                var angle = (startAngle + (i / 10.0 * angleRange));
                var rad = angle * System.Math.PI / 180;
                var x = System.Math.Sin(rad) * radius + 50;
                var y = -System.Math.Cos(rad) * radius + 50;

                System.Windows.Controls.Canvas.SetLeft(label, x);
                System.Windows.Controls.Canvas.SetTop(label, y);

                MidnightScaleCanvas.Children.Add(label);
            }
        }

        /// <summary>
        /// Fills the Forge needle gradient, shadows and mode-colored text from the config, then
        /// redraws the Forge scale.
        /// </summary>
        private void ApplyForgeConfiguration(MeterConfiguration config)
        {
            // Needle (use config color, shadows are part of ControlTemplate)
            var needleColor = config.NeedleColor;
            ForgeNeedleGradient1.Color = LightenColor(needleColor, 119);
            ForgeNeedleGradient2.Color = LightenColor(needleColor, 51);
            // The three stops run from the needle color lightened by 119, through lightened by 51,
            // to the raw needle color.
            ForgeNeedleGradient3.Color = needleColor;

            // Update shadow colors to match needle
            ForgeNeedleShadow1.Fill = new SolidColorBrush(Color.FromArgb(102, needleColor.R, needleColor.G, needleColor.B));
            ForgeNeedleShadow2.Fill = new SolidColorBrush(Color.FromArgb(51, needleColor.R, needleColor.G, needleColor.B));

            // Shadow visibility and position (2px offset up/left from needle)
            ForgeShadowCanvas1.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
            ForgeShadowCanvas2.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
            NormalizeShadowsToNeedle(MeterDesignType.Forge, ForgeShadowCanvas2, ForgeNeedleMain, ForgeNeedleShadow1, ForgeNeedleShadow2, config.NeedleColor);

            // Update scale styles: Mode (i.e., CPU) and Value (i.e., 65°C) match
            ForgeModeText.Foreground = new SolidColorBrush(config.ModeColor);
            ForgeValueText.Foreground = new SolidColorBrush(config.ModeColor);

            // Draw scale marks
            DrawForgeScale(config);
        }

        private void DrawForgeScale(MeterConfiguration config)
        {
            ForgeScaleCanvas.Children.Clear();
            
            var redZone = config.RedZone;
            var angleRange = config.NeedleEndAngle - config.NeedleStartAngle;
            var startAngle = config.NeedleStartAngle;

            // High-density tick marks with hot color gradient
            for (double i = 0; i <= 100; i += 5)
            {
                // Hot color gradient (orange to red)
                var r = (byte)System.Math.Min(255, 100 + (int)(i * 1.55)); // 100 → 255
                // Traced values: at i=0 the color is (100,0,0), at i=50 it is (177,40,0), at i=100
                // it is (255,80,0). The Min caps bound the byte casts.
                var g = (byte)System.Math.Min(120, (int)(i * 0.8)); // 0 → 120
                var b = (byte)0;
                
                var isRed = i >= redZone;
                var scaleColor = isRed 
                    ? config.ScaleRed 
                    : Color.FromRgb(r, g, b);

                var marker = new System.Windows.Shapes.Rectangle();
                
                if (i % 20 == 0)
                {
                    // Major ticks - bold with glow
                    marker.Width = 3;
                    marker.Height = 8;
                    marker.Fill = new SolidColorBrush(scaleColor);
                    marker.Effect = new System.Windows.Media.Effects.DropShadowEffect
                    {
                        Color = scaleColor,
                        BlurRadius = 5,
                        ShadowDepth = 0,
                        Opacity = 0.8
                    };
                }
                else if (i % 10 == 0)
                {
                    // Medium ticks
                    marker.Width = 2;
                    marker.Height = 6;
                    marker.Fill = new SolidColorBrush(scaleColor);
                }
                else
                {
                    // Minor ticks
                    marker.Width = 1.5;
                    marker.Height = 4;
                    // As in Inferno, alpha 204 keeps minor ticks at about 80 percent opacity.
                    marker.Fill = new SolidColorBrush(Color.FromArgb(204, scaleColor.R, scaleColor.G, scaleColor.B));
                }

                var transforms = new System.Windows.Media.TransformGroup();
                // Forge ticks start at radius 40, leaving a 10-unit gap to the labels at radius
                // 30.
                transforms.Children.Add(new System.Windows.Media.TranslateTransform(-marker.Width / 2, -40));
                transforms.Children.Add(new System.Windows.Media.RotateTransform(startAngle + (i / 100 * angleRange)));
                transforms.Children.Add(new System.Windows.Media.TranslateTransform(50, 50));
                marker.RenderTransform = transforms;

                ForgeScaleCanvas.Children.Add(marker);
            }

            // Numeric labels with glow effect
            for (int i = 0; i <= 10; i += 2)
            {
                // Forge labels ignore the red zone. Every label gets the same fixed RGB(255,68,0)
                // glow, whatever the configured colors are.
                var label = new TextBlock
                {
                    Text = i.ToString(),
                    TextAlignment = TextAlignment.Center,
                    Foreground = new SolidColorBrush(config.ScaleValue), // offwhite from config
                    FontSize = 4,
                    FontWeight = FontWeights.ExtraBold,
                    RenderTransform = new System.Windows.Media.ScaleTransform(2.2, 2.2),
                    RenderTransformOrigin = new System.Windows.Point(1, 1),
                    Effect = new System.Windows.Media.Effects.DropShadowEffect
                    {
                        Color = Color.FromRgb(255, 68, 0),
                        BlurRadius = 2,
                        ShadowDepth = 0,
                        Opacity = 0.5
                    }
                };

                var radius = 30; // 50 - 5 - 15 (gauge radius - 5px offset - label offset)
                var angle = (startAngle + (i / 10.0 * angleRange));
                var rad = angle * System.Math.PI / 180;
                var x = System.Math.Sin(rad) * radius + 50;
                var y = -System.Math.Cos(rad) * radius + 50;

                System.Windows.Controls.Canvas.SetLeft(label, x);
                System.Windows.Controls.Canvas.SetTop(label, y);

                ForgeScaleCanvas.Children.Add(label);
            }
        }

        /// <summary>
        /// Sets the Phantom needle, border, faint shadows, ring and shaft colors and text from the
        /// config, then redraws the Phantom ticks.
        /// </summary>
        private void ApplyPhantomConfiguration(MeterConfiguration config)
        {
            // Needle (use config color, shadows are part of ControlTemplate)
            var needleColor = config.NeedleColor;
            var lightenedNeedle = LightenColor(needleColor, 68);
            PhantomNeedleColor.Color = lightenedNeedle;
            // The border is lightened twice: 68 is applied to an already lightened needle color,
            // so it sits one step lighter than the needle fill.
            PhantomNeedleBorderBrush.Color = LightenColor(lightenedNeedle, 68);

            // Update shadow colors to match needle (ghostly effect)
            PhantomNeedleShadow1.Fill = new SolidColorBrush(Color.FromArgb(68, needleColor.R, needleColor.G, needleColor.B));
            // Alphas 68 and 34 make these shadows fainter than the 102 and 51 used by Midnight and
            // Forge.
            PhantomNeedleShadow2.Fill = new SolidColorBrush(Color.FromArgb(34, needleColor.R, needleColor.G, needleColor.B));

            // Shadow visibility and position (2px offset up/left from needle)
            PhantomShadowCanvas1.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
            PhantomShadowCanvas2.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
            NormalizeShadowsToNeedle(MeterDesignType.Phantom, PhantomShadowCanvas2, PhantomNeedleMain, PhantomNeedleShadow1, PhantomNeedleShadow2, config.NeedleColor);

            // Update ring colors to match mode color (set in ControlTemplate as base, but we update gradient stops)
            var modeColor = config.ModeColor;
            PhantomGlowOuter.Color = modeColor;
            PhantomBorder.Color = modeColor;
            PhantomShaftInner.Color = LightenColor(modeColor, 102);
            // The outer glow, border and outer shaft stop all take ModeColor directly; only the
            // inner shaft stop is lightened, by 102.
            PhantomShaftOuter.Color = modeColor;

            // Update scale styles: Mode (i.e., CPU) and Value (i.e., 65°C) match
            PhantomModeText.Foreground = new SolidColorBrush(modeColor);
            PhantomValueText.Foreground = new SolidColorBrush(modeColor);

            // Draw scale marks
            DrawPhantomScale(config);
        }

        /// <summary>
        /// Rebuilds the Phantom scale with 21 ticks every 5 units and adds no numeric labels.
        /// </summary>
        private void DrawPhantomScale(MeterConfiguration config)
        {
            PhantomScaleCanvas.Children.Clear();
            
            var redZone = config.RedZone;
            var angleRange = config.NeedleEndAngle - config.NeedleStartAngle;
            var startAngle = config.NeedleStartAngle;
            var modeColor = config.ModeColor;

            // Generate tick marks from 0 to 100 (every 5 units)
            for (double i = 0; i <= 100; i += 5)
            {
                var marker = new System.Windows.Shapes.Rectangle
                {
                    Width = i % 10 == 0 ? 2 : 1,
                    Height = i % 10 == 0 ? 7 : 4
                };

                // Determine color: use scale color for red zone, mode color for normal
                var isRed = i >= redZone;
                marker.Fill = new SolidColorBrush(isRed ? config.ScaleRed : modeColor);
                // Opacity is set on the element itself, so it dims the fill and any drop-shadow
                // glow together.
                marker.Opacity = i % 10 == 0 ? 0.7 : 0.4;

                // Add glow/shadow to major ticks
                if (i % 20 == 0)
                {
                    marker.Effect = new System.Windows.Media.Effects.DropShadowEffect
                    {
                        Color = isRed ? config.ScaleRed : modeColor,
                        BlurRadius = 5,
                        ShadowDepth = 0,
                        Opacity = 0.4
                    };
                }

                // Apply transforms using TransformGroup for proper positioning
                var transforms = new System.Windows.Media.TransformGroup();
                transforms.Children.Add(new System.Windows.Media.TranslateTransform(-marker.Width / 2, -42));
                transforms.Children.Add(new System.Windows.Media.RotateTransform(startAngle + (i / 100 * angleRange)));
                transforms.Children.Add(new System.Windows.Media.TranslateTransform(50, 50));
                marker.RenderTransform = transforms;

                PhantomScaleCanvas.Children.Add(marker);
            }
        }

        /// <summary>
        /// Sets the Quantum background, rings, needle, shadows, shaft and text colors and the
        /// progress-arc gradient. It then redraws the lattice and scale and refreshes the arcs.
        /// </summary>
        private void ApplyQuantumConfiguration(MeterConfiguration config)
        {
            // Background gradient
            var bgInside = config.BackgroundInside;
            var bgOutside = config.BackgroundOutside;
            QuantumGradientCenter.Color = bgInside;
            // The middle stop and the shaft fill both use DarkenColor(bgInside, 16, 0), so they
            // always match each other.
            QuantumGradientMid.Color = DarkenColor(bgInside, 16, 0);
            QuantumGradientEdge.Color = bgOutside;

            // Rings use mode color
            var modeColor = config.ModeColor;
            QuantumOuterRingStroke.Color = modeColor;
            QuantumInnerRingStroke.Color = modeColor;
            QuantumOuterRingGlow.Color = modeColor;
            
            // Needle
            var needleColor = config.NeedleColor;
            QuantumNeedleGradient1.Color = LightenColor(needleColor, 102);
            QuantumNeedleGradient2.Color = needleColor;
            QuantumNeedleGradient3.Color = DarkenColor(needleColor, 51, 0);

            // Shadows
            var shadowColor = LightenColor(needleColor, 102);
            // The first shadow takes the lightened needle RGB at alpha 136, while the second keeps
            // the raw needle RGB at alpha 85.
            QuantumNeedleShadow1.Fill = new SolidColorBrush(Color.FromArgb(136, shadowColor.R, shadowColor.G, shadowColor.B));
            QuantumNeedleShadow2.Fill = new SolidColorBrush(Color.FromArgb(85, needleColor.R, needleColor.G, needleColor.B));
            QuantumShadowCanvas1.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
            QuantumShadowCanvas2.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
            NormalizeShadowsToNeedle(MeterDesignType.Quantum, QuantumShadowCanvas2, QuantumNeedleMain, QuantumNeedleShadow1, QuantumNeedleShadow2, config.NeedleColor);

            // Central shaft
            QuantumShaftStroke.Color = modeColor;
            QuantumShaftFill.Color = DarkenColor(bgInside, 16, 0);
            QuantumShaftCore.Color = LightenColor(needleColor, 85);

            // Text: mode color for mode/value text
            QuantumModeText.Foreground = new SolidColorBrush(modeColor);
            // Value text is a lightened form of ModeColor, so unlike the other designs it does not
            // exactly match the mode text.
            QuantumValueText.Foreground = new SolidColorBrush(LightenColor(modeColor, 68));

            // Progress arcs (lattice glow)
            var arcColor = config.ArcColor;
            // The first stop is arcColor at alpha 0, so the arc gradient runs from fully
            // transparent, through arcColor, to a lightened arcColor at alpha 204.
            QuantumProgressArcGradient1.Color = Color.FromArgb(0, arcColor.R, arcColor.G, arcColor.B);
            QuantumProgressArcGradient2.Color = arcColor;
            // LightenColor is called three times with the same arguments, one call per channel, to
            // build a single ARGB color.
            QuantumProgressArcGradient3.Color = Color.FromArgb(204, LightenColor(arcColor, 85).R, LightenColor(arcColor, 85).G, LightenColor(arcColor, 85).B);

            // Lattice and scale
            DrawQuantumLattice(modeColor);
            // The lattice takes only ModeColor, while the scale needs the red zone and angles from
            // the whole config.
            DrawQuantumScale(config);
            
            // Update progress arcs immediately
            UpdateProgressArcs(config, _targetValue);
        }

        /// <summary>
        /// Redraws six hollow circles on a hexagon of radius 22 around (50,50), all in one stroke
        /// color at 18 percent opacity.
        /// </summary>
        private void DrawQuantumLattice(Color color)
        {
            QuantumLatticeCanvas.Children.Clear();
            
            // Create 6 lattice circles positioned around center
            for (int i = 0; i < 6; i++)
            {
                // Here angle 0 points right, with cosine on x and sine on y, unlike the dial
                // angles where 0 points up. For i=1 (60 degrees) the center is (61, 69.05).
                var angle = (i * 60 * Math.PI / 180);
                var centerX = 50 + Math.Cos(angle) * 22;
                var centerY = 50 + Math.Sin(angle) * 22;
                
                var latticeCircle = new System.Windows.Shapes.Ellipse
                {
                    Width = 12,
                    Height = 12,
                    Stroke = new SolidColorBrush(color),
                    StrokeThickness = 0.2,
                    Fill = null,
                    Opacity = 0.18
                };
                
                // Subtracting half of the 12-unit size centers each circle on its computed point
                // instead of hanging it from its top-left corner.
                System.Windows.Controls.Canvas.SetLeft(latticeCircle, centerX - 6);
                System.Windows.Controls.Canvas.SetTop(latticeCircle, centerY - 6);
                
                QuantumLatticeCanvas.Children.Add(latticeCircle);
            }
        }

        /// <summary>
        /// Rebuilds the Quantum scale with 21 thin ticks every 5 units and no labels. Majors at 0,
        /// 20, ..., 100 are 0.8 by 5 at opacity 0.95; the others are 0.4 by 2 at opacity 0.45.
        /// </summary>
        private void DrawQuantumScale(MeterConfiguration config)
        {
            QuantumScaleCanvas.Children.Clear();
            
            var redZone = config.RedZone;
            var angleRange = config.NeedleEndAngle - config.NeedleStartAngle;
            var startAngle = config.NeedleStartAngle;

            // Tick marks - lightened mode color, scale red within the red zone
            var tickColor = LightenColor(config.ModeColor, 68);
            
            for (double i = 0; i <= 100; i += 5)
            {
                var isMajor = i % 20 == 0;
                
                var marker = new System.Windows.Shapes.Rectangle
                {
                    Width = isMajor ? 0.8 : 0.4,
                    Height = isMajor ? 5 : 2
                };

                marker.Fill = new SolidColorBrush(i >= redZone ? config.ScaleRed : tickColor);
                marker.Opacity = isMajor ? 0.95 : 0.45;

                var transforms = new System.Windows.Media.TransformGroup();
                // Quantum ticks sit at radius 42, the same as Midnight and Phantom, using the same
                // translate, rotate, translate order.
                transforms.Children.Add(new System.Windows.Media.TranslateTransform(-marker.Width / 2, -42));
                transforms.Children.Add(new System.Windows.Media.RotateTransform(startAngle + (i / 100 * angleRange)));
                transforms.Children.Add(new System.Windows.Media.TranslateTransform(50, 50));
                marker.RenderTransform = transforms;

                QuantumScaleCanvas.Children.Add(marker);
            }
        }
    }
}

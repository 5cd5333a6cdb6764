/*
 * Builds the dial scales and colour settings for several meter designs from a MeterConfiguration.
 * Each Apply method copies configured colours onto named elements of the control, such as needle
 * gradients, two translucent shadow layers, borders and texts. It then calls its design's Draw
 * method. Each Draw method empties one scale canvas and refills it with rotated Rectangle ticks
 * and, for some designs, TextBlock numbers. Ticks and numbers are laid out on a 100-unit square
 * centred at (50,50). Every position maps a 0 to 100 value linearly onto the span from
 * NeedleStartAngle to NeedleEndAngle, where 0 degrees points straight up and angles grow
 * clockwise.
 */
namespace ManyMeters.Controls
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Effects;
    using System.Windows.Shapes;

    using ManyMeters.Models;
    using ManyMeters.Services;
    using ManyMeters.ViewModels;

    /// <summary>
    /// Interaction logic for MeterControl.xaml.
    /// </summary>
    public partial class MeterControl : UserControl
    {
        /// <summary>
        /// Draws the racing scale: 21 ticks (0 to 100 in steps of 5) plus six numbers. Below
        /// RedZone the colour ramps from green towards red as the value rises; at or above RedZone
        /// it uses ScaleRed.
        /// </summary>
        private void DrawRacingScale(MeterConfiguration config)
        {
            // Efface TOUTE l'échelle
            RacingScaleCanvas.Children.Clear();

            int redZone = config.RedZone;
            // The angle span can be negative, which runs the scale anticlockwise. Example: start
            // -135 and end 135 give a span of 270, so value 50 sits at 0 degrees, straight up.
            double angleRange = config.NeedleEndAngle - config.NeedleStartAngle;
            double startAngle = config.NeedleStartAngle;

            // Ligne principale
            for (double value = 0; value <= 100; value += 5)
            {
                Color tickColor;

                // Comparing with >= makes the tick at RedZone itself red. With RedZone 80, the
                // ticks at 80, 85, 90, 95 and 100 use ScaleRed.
                if (value >= redZone)
                {
                    tickColor = config.ScaleRed;
                }
                else
                {
                    // Red grows by about 3.06 per unit and is capped at 255. Green stays at 255 up
                    // to value 50, then drops 5.1 per unit and is floored at 0. Example: value 75
                    // gives r ≈ 229 and g ≈ 128, an orange.
                    byte r = (byte)Math.Min(255, (int)(value * 2.55 * 1.2));
                    byte g = (byte)Math.Max(0, 255 - (int)(Math.Max(0, value - 50) * 5.1));
                    byte b = 0;
                    tickColor = Color.FromRgb(r, g, b);
                }

                var tick = new System.Windows.Shapes.Rectangle();
                // The loop values are exact multiples of 5, so double modulo is exact. Multiples
                // of 20 get the widest outlined major tick, other multiples of 10 a medium tick,
                // and the rest a thin minor tick.
                if (value % 20 == 0)
                {
                    tick.Width = 3;
                    tick.Height = 9;
                    tick.Fill = new SolidColorBrush(tickColor);
                    tick.StrokeThickness = 0.5;
                    tick.Stroke = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
                }
                else if (value % 10 == 0)
                {
                    tick.Width = 2;
                    tick.Height = 7;
                    tick.Fill = new SolidColorBrush(tickColor);
                }
                else
                {
                    tick.Width = 1.5;
                    tick.Height = 5;
                    // Alpha 204 of 255 makes minor ticks about 80% opaque in the same hue.
                    tick.Fill = new SolidColorBrush(Color.FromArgb(204, tickColor.R, tickColor.G, tickColor.B));
                }

                var tickTransform = new TransformGroup();
                // The first translate puts the tick's top centre at the origin and moves it 41
                // units up, so a tick of height 9 spans radius 41 to 32. All tick sizes share the
                // outer edge at 41. The rotation then swings it around the origin, and the final
                // translate moves the origin to the dial centre (50,50). The order matters:
                // translating before rotating would spin the tick around its own corner.
                tickTransform.Children.Add(new TranslateTransform(-tick.Width / 2, -41));
                tickTransform.Children.Add(new RotateTransform(startAngle + (value / 100.0) * angleRange));
                tickTransform.Children.Add(new TranslateTransform(50, 50));
                tick.RenderTransform = tickTransform;

                RacingScaleCanvas.Children.Add(tick);
            }

            // Numéros
            for (int i = 0; i <= 10; i += 2)
            {
                // Labels 0, 2, ..., 10 stand for values 0, 20, ..., 100, so i * 10 is tested
                // against RedZone. Outside the red zone the colour is (i*28, 255 - i*25, 0).
                // Example: i = 4 gives (112, 155, 0).
                Color textColor = i * 10 >= redZone ? config.ScaleRed : Color.FromRgb((byte)(i * 28), (byte)(255 - i * 25), 0);

                var text = new TextBlock
                {
                    Text = i.ToString(),
                    TextAlignment = TextAlignment.Center,
                    Foreground = new SolidColorBrush(textColor),
                    FontSize = 4,
                    FontWeight = FontWeights.ExtraBold,
                };
                // The text is set at font size 4 and then enlarged 2.2 times. With the origin at
                // (1,1), the bottom-right corner stays fixed and the enlarged text grows up and to
                // the left.
                text.RenderTransform = new ScaleTransform(2.2, 2.2);
                text.RenderTransformOrigin = new Point(1, 1);

                double textRadius = 31;
                // Uses the same angle as the ticks, converted to radians. With sin for x and -cos
                // for y, 0 degrees points up and positive angles turn clockwise. Example: 90
                // degrees at radius 31 gives (81, 50).
                double angle = (startAngle + (i / 10.0) * angleRange) * Math.PI / 180;
                double x = Math.Sin(angle) * textRadius + 50;
                double y = -Math.Cos(angle) * textRadius + 50;

                // The computed point becomes the text's top-left corner before scaling, not its
                // centre.
                Canvas.SetLeft(text, x);
                Canvas.SetTop(text, y);
                RacingScaleCanvas.Children.Add(text);
            }
        }

        /// <summary>
        /// Colours the carbon design: a needle gradient with four stops, two needle shadows, helmet
        /// border, value gradient and mode text. It redraws the carbon scale last.
        /// </summary>
        private void ApplyCarbonConfiguration(MeterConfiguration config)
        {
            var needleColor = config.NeedleColor;

            // The four gradient stops use the base needle colour and LightenColor amounts of 51,
            // 102 and 34. needleColorLight is reused below for the value gradient.
            var needleColorLight = LightenColor(needleColor, 102);
            CarbonNeedleGradient1.Color = needleColor;
            CarbonNeedleGradient2.Color = LightenColor(needleColor, 51);
            CarbonNeedleGradient3.Color = needleColorLight;
            CarbonNeedleGradient4.Color = LightenColor(needleColor, 34);
            // Both shadows reuse the needle's RGB at alpha 102 and 51, about 40% and 20% opacity.
            CarbonNeedleShadow1.Fill = new SolidColorBrush(Color.FromArgb(102, needleColor.R, needleColor.G, needleColor.B));
            CarbonNeedleShadow2.Fill = new SolidColorBrush(Color.FromArgb(51, needleColor.R, needleColor.G, needleColor.B));
            // A single NeedleShadow flag shows or collapses both shadow canvases together.
            CarbonShadowCanvas1.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
            CarbonShadowCanvas2.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
            // Runs after the shadow fills are assigned. It receives the design type, the second
            // shadow canvas, the main needle, both shadow shapes and the needle colour.
            NormalizeShadowsToNeedle(MeterDesignType.Carbon, CarbonShadowCanvas2, CarbonNeedleMain, CarbonNeedleShadow1, CarbonNeedleShadow2, config.NeedleColor);

            // Bordure casque
            CarbonBorderTop.Color = config.BorderColor;
            // The bottom border stop is derived from the same BorderColor as the top, passed
            // through DarkenColor with amount 34.
            CarbonBorderBottom.Color = DarkenColor(config.BorderColor, 34, 0);

            // Valeur
            CarbonValueGradient1.Color = needleColorLight;
            CarbonValueGradient2.Color = needleColor;

            // Couleurs des textes
            CarbonModeText.Foreground = new SolidColorBrush(config.ModeColor);

            // Échelle avec couleurs configurables
            DrawCarbonScale(config);
        }

        /// <summary>
        /// Same layout as the racing scale, but ticks end at radius 40 and numbers sit at radius
        /// 30. Colours come from ScaleWhite and ScaleRed instead of a computed ramp.
        /// </summary>
        private void DrawCarbonScale(MeterConfiguration config)
        {
            CarbonScaleCanvas.Children.Clear();

            int redZone = config.RedZone;
            double angleRange = config.NeedleEndAngle - config.NeedleStartAngle;
            double startAngle = config.NeedleStartAngle;

            Color whiteColor = config.ScaleWhite;

            // Ligne
            for (double value = 0; value <= 100; value += 5)
            {
                var tick = new System.Windows.Shapes.Rectangle();

                if (value % 20 == 0)
                {
                    tick.Width = 3;
                    tick.Height = 8;
                    // Major ticks use the plain colour with a grey outline at alpha 170.
                    tick.Fill = new SolidColorBrush(value >= redZone ? config.ScaleRed : whiteColor);
                    tick.Stroke = new SolidColorBrush(Color.FromArgb(170, 102, 102, 102)); // #AA666666
                    tick.StrokeThickness = 0.5;
                }
                else if (value % 10 == 0)
                {
                    tick.Width = 2;
                    tick.Height = 6;
                    // Medium ticks pass the chosen colour through DarkenColor with amount 34;
                    // minor ticks below use 68.
                    tick.Fill = value >= redZone ? new SolidColorBrush(DarkenColor(config.ScaleRed, 34, 0)) : new SolidColorBrush(DarkenColor(whiteColor, 34, 0));
                }
                else
                {
                    tick.Width = 1.5;
                    tick.Height = 4;
                    tick.Fill = value >= redZone ? new SolidColorBrush(DarkenColor(config.ScaleRed, 68, 0)) : new SolidColorBrush(DarkenColor(whiteColor, 68, 0));
                }

                var tickTransform = new TransformGroup();
                // The outer tick edge sits at radius 40, one unit inside the racing scale.
                tickTransform.Children.Add(new TranslateTransform(-tick.Width / 2, -40));
                tickTransform.Children.Add(new RotateTransform(startAngle + (value / 100.0) * angleRange));
                tickTransform.Children.Add(new TranslateTransform(50, 50));
                tick.RenderTransform = tickTransform;

                CarbonScaleCanvas.Children.Add(tick);
            }

            // Numéros
            for (int i = 0; i <= 10; i += 2)
            {
                // Numbers use ScaleValue outside the red zone. Example: with RedZone 80, only
                // labels 8 and 10 turn red.
                Color textColor = i * 10 >= redZone ? config.ScaleRed : config.ScaleValue;

                var text = new TextBlock
                {
                    Text = i.ToString(),
                    TextAlignment = TextAlignment.Center,
                    Foreground = new SolidColorBrush(textColor),
                    FontSize = 4,
                    FontWeight = FontWeights.ExtraBold,
                };
                text.RenderTransform = new ScaleTransform(2.3, 2.3);
                text.RenderTransformOrigin = new Point(1, 1);

                // A faint black shadow offset by 0.5 helps the numbers stand out against the
                // background.
                text.Effect = new DropShadowEffect { Color = Colors.Black, BlurRadius = 1, ShadowDepth = 0.5, Opacity = 0.5 };

                double textRadius = 30;
                double angle = (startAngle + (i / 10.0) * angleRange) * Math.PI / 180;
                double x = Math.Sin(angle) * textRadius + 50;
                double y = -Math.Cos(angle) * textRadius + 50;

                Canvas.SetLeft(text, x);
                Canvas.SetTop(text, y);
                CarbonScaleCanvas.Children.Add(text);
            }
        }

        /// <summary>
        /// Colours the stealth needle and its shadows, then the mode and value texts with
        /// ModeColor, and redraws the stealth scale.
        /// </summary>
        private void ApplyStealthConfiguration(MeterConfiguration config)
        {
            Color needleColor = config.NeedleColor;
            // The needle brush gets only the lightened colour (amount 85). The shadows below still
            // use the unmodified needle colour.
            Color needleColorLight = LightenColor(needleColor, 85);
            StealthNeedleColor.Color = needleColorLight;
            StealthNeedleShadow1.Fill = new SolidColorBrush(Color.FromArgb(102, needleColor.R, needleColor.G, needleColor.B));
            StealthNeedleShadow2.Fill = new SolidColorBrush(Color.FromArgb(51, needleColor.R, needleColor.G, needleColor.B));
            StealthShadowCanvas1.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
            StealthShadowCanvas2.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
            NormalizeShadowsToNeedle(MeterDesignType.Stealth, StealthShadowCanvas2, StealthNeedleMain, StealthNeedleShadow1, StealthNeedleShadow2, config.NeedleColor);

            // Couleur textes
            StealthModeText.Foreground = new SolidColorBrush(config.ModeColor);
            StealthValueText.Foreground = new SolidColorBrush(config.ModeColor);

            DrawStealthScale(config);
        }

        /// <summary>
        /// Draws ticks only, with no numbers. Ticks below RedZone use ModeColor, so the scale
        /// follows the text colour.
        /// </summary>
        private void DrawStealthScale(MeterConfiguration config)
        {
            StealthScaleCanvas.Children.Clear();

            int redZone = config.RedZone;
            double angleRange = config.NeedleEndAngle - config.NeedleStartAngle;
            double startAngle = config.NeedleStartAngle;

            var modeColor = config.ModeColor;

            for (double value = 0; value <= 100; value += 5)
            {
                // Size tiers: multiples of 20 are 2.5 by 8, other multiples of 10 are 1.5 by 6,
                // and the rest are 1 by 4.
                var tick = new System.Windows.Shapes.Rectangle
                {
                    Width = value % 20 == 0 ? 2.5 : (value % 10 == 0 ? 1.5 : 1),
                    Height = value % 20 == 0 ? 8 : (value % 10 == 0 ? 6 : 4),
                };

                tick.Fill = new SolidColorBrush(value >= redZone ? config.ScaleRed : modeColor);

                var tickTransform = new TransformGroup();
                // The outer tick edge sits at radius 42.
                tickTransform.Children.Add(new TranslateTransform(-tick.Width / 2, -42));
                tickTransform.Children.Add(new RotateTransform(startAngle + (value / 100.0) * angleRange));
                tickTransform.Children.Add(new TranslateTransform(50, 50));
                tick.RenderTransform = tickTransform;

                StealthScaleCanvas.Children.Add(tick);
            }
        }

        /// <summary>
        /// Colours the plasma needle, its border and shadows, the central button and the texts,
        /// then redraws the plasma scale.
        /// </summary>
        private void ApplyPlasmaConfiguration(MeterConfiguration config)
        {
            Color needleColor = config.NeedleColor;
            Color modeColor = config.ModeColor;

            // --- Aiguille
            Color needleColorLight = LightenColor(needleColor, 85);
            PlasmaNeedleColor.Color = needleColorLight;
            // The border is lightened twice (85 on top of 85), starting from the already lightened
            // needle colour.
            PlasmaNeedleBorder.Color = LightenColor(needleColorLight, 85);
            PlasmaNeedleShadow1.Fill = new SolidColorBrush(Color.FromArgb(102, needleColor.R, needleColor.G, needleColor.B));
            PlasmaNeedleShadow2.Fill = new SolidColorBrush(Color.FromArgb(51, needleColor.R, needleColor.G, needleColor.B));
            PlasmaShadowCanvas1.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
            PlasmaShadowCanvas2.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
            NormalizeShadowsToNeedle(MeterDesignType.Plasma, PlasmaShadowCanvas2, PlasmaNeedleMain, PlasmaNeedleShadow1, PlasmaNeedleShadow2, config.NeedleColor);

            // --- Bouton central
            PlasmaGlowOuter.Color = modeColor;
            // Button parts alternate between ModeColor and lightened versions of it (amounts 51
            // and 136).
            PlasmaBorder1.Color = LightenColor(modeColor, 51);
            PlasmaBorder2.Color = modeColor;
            PlasmaShaftInner.Color = LightenColor(modeColor, 136);
            PlasmaShaftOuter.Color = modeColor;

            // --- Texte
            PlasmaModeText.Foreground = new SolidColorBrush(modeColor);
            PlasmaValueText.Foreground = new SolidColorBrush(modeColor);

            // --- Échelle
            DrawPlasmaScale(config);
        }

        /// <summary>
        /// Draws 21 ticks in two sizes. Multiples of 10 are large and glowing; the other ticks are
        /// small and have no effect.
        /// </summary>
        private void DrawPlasmaScale(MeterConfiguration config)
        {
            PlasmaScaleCanvas.Children.Clear();

            int redZone = config.RedZone;
            double angleRange = config.NeedleEndAngle - config.NeedleStartAngle;
            double startAngle = config.NeedleStartAngle;
            var modeColor = config.ModeColor;

            for (double value = 0; value <= 100; value += 5)
            {
                var tick = new System.Windows.Shapes.Rectangle
                {
                    Width = value % 10 == 0 ? 2.5 : 1.5,
                    Height = value % 10 == 0 ? 8 : 5,
                };
                tick.Fill = new SolidColorBrush(value >= redZone ? config.ScaleRed : modeColor);

                if (value % 10 == 0)
                {
                    // ShadowDepth 0 centres the shadow under the tick, so it appears as a halo in
                    // the tick's own colour, red inside the red zone.
                    tick.Effect = new DropShadowEffect { Color = value >= redZone ? config.ScaleRed : modeColor, BlurRadius = 8, ShadowDepth = 0, Opacity = 0.9 };
                }

                var tickTransform = new TransformGroup();
                tickTransform.Children.Add(new TranslateTransform(-tick.Width / 2, -42));
                tickTransform.Children.Add(new RotateTransform(startAngle + (value / 100.0) * angleRange));
                tickTransform.Children.Add(new TranslateTransform(50, 50));
                tick.RenderTransform = tickTransform;

                PlasmaScaleCanvas.Children.Add(tick);
            }
        }

        /// <summary>
        /// Colours the titanium background gradient, a needle with four gradient stops and a
        /// stroke, outlined shadows and texts, then redraws the titanium scale.
        /// </summary>
        private void ApplyTitaniumConfiguration(MeterConfiguration config)
        {
            // Couleurs du background
            TitaniumGradientCenter.Color = config.BackgroundInside;
            // The middle and edge gradient stops come from BackgroundInside through DarkenColor
            // with amounts 51 and 85.
            TitaniumGradientMid.Color = DarkenColor(config.BackgroundInside, 51, 0);
            TitaniumGradientEdge.Color = DarkenColor(config.BackgroundInside, 85, 0);

            // Couleurs de l'aiguille
            Color needleColor = config.NeedleColor;
            Color needleColorLight = LightenColor(needleColor, 102);
            Color needleColorDark = DarkenColor(needleColor, 51, 0);
            TitaniumNeedleGradient1.Color = needleColor;
            TitaniumNeedleGradient2.Color = LightenColor(needleColor, 51);
            TitaniumNeedleGradient3.Color = needleColorLight;
            TitaniumNeedleGradient4.Color = LightenColor(needleColor, 34);
            TitaniumNeedleStroke.Color = needleColorDark;
            // The titanium shadows are more opaque than the other designs' shadows: alpha 136 and
            // 85 instead of 102 and 51. Each also gets a one-unit stroke in the darkened needle
            // colour at the same alpha.
            TitaniumNeedleShadow1.Fill = new SolidColorBrush(Color.FromArgb(136, needleColor.R, needleColor.G, needleColor.B));
            TitaniumNeedleShadow1.Stroke = new SolidColorBrush(Color.FromArgb(136, needleColorDark.R, needleColorDark.G, needleColorDark.B));
            TitaniumNeedleShadow1.StrokeThickness = 1;
            TitaniumNeedleShadow2.Fill = new SolidColorBrush(Color.FromArgb(85, needleColor.R, needleColor.G, needleColor.B));
            TitaniumNeedleShadow2.Stroke = new SolidColorBrush(Color.FromArgb(85, needleColorDark.R, needleColorDark.G, needleColorDark.B));
            TitaniumNeedleShadow2.StrokeThickness = 1;
            TitaniumShadowCanvas1.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
            TitaniumShadowCanvas2.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
            NormalizeShadowsToNeedle(MeterDesignType.Titanium, TitaniumShadowCanvas2, TitaniumNeedleMain, TitaniumNeedleShadow1, TitaniumNeedleShadow2, config.NeedleColor);

            // Couleurs des textes
            TitaniumModeText.Foreground = new SolidColorBrush(config.ModeColor);
            TitaniumValueText.Foreground = new SolidColorBrush(config.ModeColor);

            // Échelle avec couleurs configurables
            DrawTitaniumScale(config);
        }

        /// <summary>
        /// Draws a finer scale with 51 ticks and eleven numbers. The numbers always use ScaleValue,
        /// even inside the red zone.
        /// </summary>
        private void DrawTitaniumScale(MeterConfiguration config)
        {
            TitaniumScaleCanvas.Children.Clear();

            int redZone = config.RedZone;

            double angleRange = config.NeedleEndAngle - config.NeedleStartAngle;
            double startAngle = config.NeedleStartAngle;

            // A step of 2 gives ticks at 0, 2, ..., 100. The values stay exact in double, so the
            // modulo test below is reliable.
            for (double value = 0; value <= 100; value += 2)
            {
                var tick = new System.Windows.Shapes.Rectangle();

                // Only multiples of 10 are major ticks. The other four ticks in each decade are
                // thin 0.8-wide marks.
                if (value % 10 == 0)
                {
                    tick.Width = 3;
                    tick.Height = 7;
                    tick.Fill = new SolidColorBrush(value >= redZone ? config.ScaleRed : config.ScaleWhite);
                    tick.Stroke = new SolidColorBrush(Color.FromArgb(136, 96, 96, 112));
                    tick.StrokeThickness = 0.5;
                }
                else
                {
                    tick.Width = 0.8;
                    tick.Height = 4;
                    tick.Fill = new SolidColorBrush(value >= redZone ? DarkenColor(config.ScaleRed, 51, 0) : DarkenColor(config.ScaleWhite, 51, 0));
                }

                var tickTransform = new TransformGroup();
                // The outer tick edge sits at radius 39.
                tickTransform.Children.Add(new TranslateTransform(-tick.Width / 2, -39));
                tickTransform.Children.Add(new RotateTransform(startAngle + (value / 100.0) * angleRange));
                tickTransform.Children.Add(new TranslateTransform(50, 50));
                tick.RenderTransform = tickTransform;

                TitaniumScaleCanvas.Children.Add(tick);
            }

            // Every label from 0 to 10 is drawn. Label i sits at value i * 10, so there is one
            // number per major tick.
            for (int i = 0; i <= 10; i++)
            {
                var text = new TextBlock
                {
                    Text = i.ToString(),
                    TextAlignment = TextAlignment.Center,
                    Foreground = new SolidColorBrush(config.ScaleValue),
                    FontSize = 4,
                    FontWeight = FontWeights.Bold,
                };
                text.RenderTransform = new ScaleTransform(2.2, 2.2);
                text.RenderTransformOrigin = new Point(1, 1);

                double textRadius = 30;
                double angle = (startAngle + (i / 10.0) * angleRange) * Math.PI / 180;
                double x = Math.Sin(angle) * textRadius + 50;
                double y = -Math.Cos(angle) * textRadius + 50;

                Canvas.SetLeft(text, x);
                Canvas.SetTop(text, y);
                TitaniumScaleCanvas.Children.Add(text);
            }
        }

        /// <summary>
        /// Colours the HUD needle and shadows, then the glow, border, four cross strokes, ring and
        /// texts with ModeColor, and redraws the HUD scale.
        /// </summary>
        private void ApplyHUDConfiguration(MeterConfiguration config)
        {
            // Aiguille
            Color needleColor = config.NeedleColor;
            Color needleColorLight = LightenColor(needleColor, 85);
            HUDNeedleColor.Color = needleColorLight;
            HUDNeedleShadow1.Fill = new SolidColorBrush(Color.FromArgb(102, needleColor.R, needleColor.G, needleColor.B));
            HUDNeedleShadow2.Fill = new SolidColorBrush(Color.FromArgb(51, needleColor.R, needleColor.G, needleColor.B));
            HUDShadowCanvas1.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
            HUDShadowCanvas2.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
            NormalizeShadowsToNeedle(MeterDesignType.HUD, HUDShadowCanvas2, HUDNeedleMain, HUDNeedleShadow1, HUDNeedleShadow2, config.NeedleColor);

            // Couleur
            Color modeColor = config.ModeColor;
            HUDGlowOuter.Color = modeColor;
            HUDBorder.Color = modeColor;
            // Each Stroke gets its own brush, even though all of them share one colour.
            HUDCross1.Stroke = new SolidColorBrush(modeColor);
            HUDCross2.Stroke = new SolidColorBrush(modeColor);
            HUDCross3.Stroke = new SolidColorBrush(modeColor);
            HUDCross4.Stroke = new SolidColorBrush(modeColor);
            HUDRing1.Stroke = new SolidColorBrush(modeColor);

            // Texte
            HUDModeText.Foreground = new SolidColorBrush(modeColor);
            HUDValueText.Foreground = new SolidColorBrush(modeColor);

            DrawHUDScale(config);
        }

        /// <summary>
        /// Draws 11 equal ticks at 0, 10, ..., 100, with no numbers.
        /// </summary>
        private void DrawHUDScale(MeterConfiguration config)
        {
            HUDScaleCanvas.Children.Clear();

            int redZone = config.RedZone;

            double angleRange = config.NeedleEndAngle - config.NeedleStartAngle;
            double startAngle = config.NeedleStartAngle;
            var modeColor = config.ModeColor;

            for (double value = 0; value <= 100; value += 10)
            {
                var tick = new System.Windows.Shapes.Rectangle
                {
                    Width = 2,
                    Height = 6,
                };
                tick.Fill = new SolidColorBrush(value >= redZone ? config.ScaleRed : modeColor);

                // Only ticks at 0, 20, ..., 100 get the soft centred glow.
                if (value % 20 == 0)
                {
                    tick.Effect = new DropShadowEffect { Color = value >= redZone ? config.ScaleRed : modeColor, BlurRadius = 3, ShadowDepth = 0, Opacity = 0.6 };
                }

                var tickTransform = new TransformGroup();
                // The offset -1 is half of the fixed width 2, which centres the tick on its radius
                // line. The outer edge sits at radius 42.
                tickTransform.Children.Add(new TranslateTransform(-1, -42));
                tickTransform.Children.Add(new RotateTransform(startAngle + (value / 100.0) * angleRange));
                tickTransform.Children.Add(new TranslateTransform(50, 50));
                tick.RenderTransform = tickTransform;

                HUDScaleCanvas.Children.Add(tick);
            }
        }

        /// <summary>
        /// Colours the inferno needle gradient, its shadows and the mode text, then redraws the
        /// inferno scale.
        /// </summary>
        private void ApplyInfernoConfiguration(MeterConfiguration config)
        {
            // Couleurs de l'aiguille
            Color needleColor = config.NeedleColor;
            // The gradient runs from the colour lightened by 119, through the colour lightened by
            // 51, to the base colour. This order is the reverse of the carbon and titanium stops.
            Color needleColorLight = LightenColor(needleColor, 119);
            InfernoNeedleGradient1.Color = needleColorLight;
            InfernoNeedleGradient2.Color = LightenColor(needleColor, 51);
            InfernoNeedleGradient3.Color = needleColor;
            InfernoNeedleShadow1.Fill = new SolidColorBrush(Color.FromArgb(102, needleColor.R, needleColor.G, needleColor.B));
            InfernoNeedleShadow2.Fill = new SolidColorBrush(Color.FromArgb(51, needleColor.R, needleColor.G, needleColor.B));
            InfernoShadowCanvas1.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
            InfernoShadowCanvas2.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
            // As in the other designs, this runs after the shadow fills and visibility have been
            // set.
            NormalizeShadowsToNeedle(MeterDesignType.Inferno, InfernoShadowCanvas2, InfernoNeedleMain, InfernoNeedleShadow1, InfernoNeedleShadow2, config.NeedleColor);

            // Couleurs du texte de mode
            InfernoModeText.Foreground = new SolidColorBrush(config.ModeColor);

            // Échelle avec couleurs configurables
            DrawInfernoScale(config);
        }
    }
}

/*
 * Sets up the Mercury dial's colors and tick scale, rotates the active design's needle and its
 * trailing shadows to the current value, and builds needle outlines as path markup. Colors come
 * from the configuration through clamped per-channel lightening and darkening, so one border,
 * needle or arc color yields a whole set of gradient stops. AnimateNeedle maps a value on a 0–100
 * scale linearly onto the configured start-to-end angle range. It also passes earlier angles down
 * a four-slot history so shadow copies trail the needle. Two extra trail paths per design are
 * created once, cached in _extraShadows by ApplyExtraShadows or NormalizeShadowsToNeedle, and then
 * rotated by AnimateNeedle.
 */
using ManyMeters.Models;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace ManyMeters.Controls
{
    public partial class MeterControl : UserControl
    {
        // Mercury-specific: brighter bezel bands, darker face edge, glow shadows
        private void ApplyMercuryConfiguration(MeterConfiguration config)
        {
            // Config aliases for Mercury
            var configBorder = config.BorderColor;
            // Bezel gradient - brighter than config border for metallic sheen
            // From config (brighter bands)
            MercuryBezelInner.Color = LightenColor(configBorder, 102);
            // From config (brighter)
            MercuryBezelMid.Color = LightenColor(configBorder, 34);
            // From config (darker version)
            MercuryBezelOuter.Color = DarkenColor(configBorder, 34);
            // From config (much darker edge)
            MercuryBezelEdge.Color = DarkenColor(configBorder, 85);

            // Face interior - darker edge for depth
            MercuryFaceCenter.Color = config.BackgroundInside;  // From config
            // Both face stops come straight from the configuration with no adjustment, unlike the
            // bezel bands above, which are shifted by fixed RGB offsets.
            MercuryFaceEdge.Color = config.BackgroundOutside;  // From config - darker edge

            // Needle gradient - config needle color with white highlight
            MercuryNeedleGradient1.Color = Colors.White;  // White highlight
            // The mid stop is the needle color lifted by 68 per channel, so a needle of (0, 120,
            // 200) gives (68, 188, 255), with blue clamped at 255.
            MercuryNeedleGradient2.Color = LightenColor(config.NeedleColor, 68);  // From config
            MercuryNeedleGradient3.Color = config.NeedleColor;  // From config

            // Shadow colors - subtle white glow instead of dark shadows
            MercuryNeedleShadow1.Fill = new SolidColorBrush(Color.FromArgb(136, 255, 255, 255));
            MercuryNeedleShadow2.Fill = new SolidColorBrush(Color.FromArgb(85, 255, 255, 255));
            // Both shadow canvases follow the same NeedleShadow flag. Collapsing them also hides
            // the extra trail paths that NormalizeShadowsToNeedle inserts into the second canvas.
            MercuryShadowCanvas1.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
            MercuryShadowCanvas2.Visibility = config.NeedleShadow ? Visibility.Visible : Visibility.Collapsed;
            // Gives the two extra trail paths the needle's geometry and copies the needle's fill
            // and stroke onto all four shadow paths at opacities 0.55, 0.35, 0.20 and 0.10. The
            // extra paths are created on the first call for Mercury and reused after that.
            NormalizeShadowsToNeedle(MeterDesignType.Mercury, MercuryShadowCanvas2, MercuryNeedleMain, MercuryNeedleShadow1, MercuryNeedleShadow2, config.NeedleColor);

            // Single shaft color (to center)
            MercuryShaftHighlight.Color = LightenColor(configBorder, 102);  // From config (brighter)
            // The shaft bands reuse the bezel's offsets of +102, +34, −34 and −85, so shaft and
            // bezel stay matched whenever the border color changes.
            MercuryShaftMid.Color = LightenColor(configBorder, 34);  // From config (brighter)
            MercuryShaftShadow.Color = DarkenColor(configBorder, 34);  // From config (darker)
            MercuryShaftCore.Color = DarkenColor(configBorder, 85);  // From config (much darker)

            // Mode and value text colors
            // Brighten text colors from needle color
            MercuryModeText.Foreground = new SolidColorBrush(LightenColor(config.NeedleColor, 85));   // From config
            // Value text is lifted further than mode text. A needle of (100, 50, 0) gives mode
            // text (185, 135, 85) and value text (236, 186, 136).
            MercuryValueText.Foreground = new SolidColorBrush(LightenColor(config.NeedleColor, 136));   // From config

            // Progress arc colors - mercury silver with depth
            var configArc = config.ArcColor;
            // From config (dark background track)
            MercuryProgressArcBgStroke.Color = DarkenColor(configArc, 85);
            // From config (bright arc start)
            MercuryProgressArcGradient1.Color = LightenColor(configArc, 102);
            // From config
            MercuryProgressArcGradient2.Color = configArc;
            // From config (darker arc end)
            MercuryProgressArcGradient3.Color = DarkenColor(configArc, 51);

            // Draw mercury scale with precise tick marks
            DrawMercuryScale(config);

            // Initialize background arcs
            InitializeBackgroundArcs(config);

            // Initialize progress arc
            UpdateProgressArcs(config, _targetValue);
        }

        /// <summary>
        /// Rebuilds the scale as 21 rectangles at values 0, 5, …, 100. They use the same linear
        /// value-to-angle mapping as AnimateNeedle, so each tick lines up with the needle at that
        /// value.
        /// </summary>
        private void DrawMercuryScale(MeterConfiguration config)
        {
            // Each call of ApplyMercuryConfiguration redraws the scale; without clearing first,
            // ticks from earlier calls would stack on top of the new ones.
            MercuryScaleCanvas.Children.Clear();

            // A negative span, with the end angle below the start, is not treated specially: the
            // ticks simply run counterclockwise.
            double arcSpan = config.NeedleEndAngle - config.NeedleStartAngle;
            double startAngle = config.NeedleStartAngle;
            var configModeColor = config.ModeColor;

            // 21 ticks to match background (0, 5, 10, ... 100)
            for (int i = 0; i <= 20; i++)
            {
                int value = i * 5;
                // Every fourth tick is major: i = 0, 4, 8, 12, 16 and 20. That gives six major
                // ticks at 0, 20, 40, 60, 80 and 100, and fifteen minor ones.
                bool isMajorTick = (i % 4 == 0);

                // Minor ticks use a fixed color that ignores the configuration. Only major ticks
                // follow the mode color, lifted by 85 per channel.
                var tick = new System.Windows.Shapes.Rectangle
                {
                    Width = isMajorTick ? 0.7 : 0.3,
                    Height = isMajorTick ? 4 : 1.8,
                    // Major ticks from config mode color
                    Fill = new SolidColorBrush(isMajorTick ? LightenColor(configModeColor, 85) : Color.FromRgb(90, 112, 136))
                };

                var tickTransform = new TransformGroup();
                // Centers the tick horizontally on the origin and puts its top 42 units above it.
                // A major tick then spans radius 42 to 38, and a minor one 42 to 40.2.
                tickTransform.Children.Add(new TranslateTransform(-tick.Width / 2, -42));
                // TransformGroup applies its children in order, so this rotation turns the already
                // offset tick about the origin. With a start of −135 and an end of 135, value 25
                // rotates by −135 + 0.25 × 270 = −67.5 degrees.
                tickTransform.Children.Add(new RotateTransform(startAngle + (value / 100.0) * arcSpan));
                // Moves the rotated tick onto the dial center (50, 50). Doing this last keeps the
                // rotation pivot at the center rather than on the tick itself.
                tickTransform.Children.Add(new TranslateTransform(50, 50));
                tick.RenderTransform = tickTransform;

                MercuryScaleCanvas.Children.Add(tick);
            }
        }

        /// <summary>
        /// Converts the target value to an angle and rotates the active design's needle, shadows
        /// and progress arcs, but only when the angle changed by at least 0.05 degrees. The value
        /// text is refreshed on every call.
        /// </summary>
        public void AnimateNeedle()
        {
            var config = Configuration;
            // Without a configuration there is no angle range, so nothing is updated, not even the
            // value text.
            if (config == null) return;

            // No easing happens here: the drawn value becomes the target in a single step.
            _currentValue = _targetValue;

            double arcSpan = config.NeedleEndAngle - config.NeedleStartAngle;
            // Linear mapping from 0–100 to degrees. For example, start −120, end 120 and value 75
            // give −120 + 0.75 × 240 = 60.
            double angle = config.NeedleStartAngle + (_currentValue / 100.0) * arcSpan;

            // Only update if needle moved more than 0.05 degrees
            bool needleMoved = Math.Abs(angle - _lastRenderedAngle) >= 0.05 || double.IsNaN(_lastRenderedAngle);

            // Update main needle and shadow rotations (only if moved)
            if (needleMoved)
            {
                // The IsNaN test in the condition above is needed because any comparison with NaN
                // is false. A NaN stored angle therefore forces a draw, and after that the stored
                // angle makes the 0.05-degree filter work.
                _lastRenderedAngle = angle;
                // Each design has its own named rotation transforms. Shadow 1 gets the angle of
                // the previous render and shadow 2 the one before it, so they lag behind the
                // needle. After renders at 10, 20 and 30 degrees, the needle is at 30, shadow 1 at
                // 20 and shadow 2 at 10.
                switch (config.DesignType)
                {
                    case MeterDesignType.Classic:
                        ClassicNeedleRotation.Angle = angle;
                        ClassicNeedleRotationShadow1.Angle = _previousAngle1;
                        ClassicNeedleRotationShadow2.Angle = _previousAngle2;
                        break;
                    case MeterDesignType.Modern:
                        ModernNeedleRotation.Angle = angle;
                        ModernNeedleRotationShadow1.Angle = _previousAngle1;
                        ModernNeedleRotationShadow2.Angle = _previousAngle2;
                        break;
                    case MeterDesignType.Vortex:
                        VortexNeedleRotation.Angle = angle;
                        VortexNeedleRotationShadow1.Angle = _previousAngle1;
                        VortexNeedleRotationShadow2.Angle = _previousAngle2;
                        break;
                    case MeterDesignType.ClassicCustom:
                        ClassicCustomNeedleRotation.Angle = angle;
                        ClassicCustomNeedleRotationShadow1.Angle = _previousAngle1;
                        ClassicCustomNeedleRotationShadow2.Angle = _previousAngle2;
                        break;
                    case MeterDesignType.Neon:
                        NeonNeedleRotation.Angle = angle;
                        NeonNeedleRotationShadow1.Angle = _previousAngle1;
                        NeonNeedleRotationShadow2.Angle = _previousAngle2;
                        break;
                    case MeterDesignType.Gauge:
                        GaugeNeedleRotation.Angle = angle;
                        GaugeNeedleRotationShadow1.Angle = _previousAngle1;
                        GaugeNeedleRotationShadow2.Angle = _previousAngle2;
                        break;
                    case MeterDesignType.Sport:
                        SportNeedleRotation.Angle = angle;
                        SportNeedleRotationShadow1.Angle = _previousAngle1;
                        SportNeedleRotationShadow2.Angle = _previousAngle2;
                        break;
                    case MeterDesignType.Retro:
                        RetroNeedleRotation.Angle = angle;
                        RetroNeedleRotationShadow1.Angle = _previousAngle1;
                        RetroNeedleRotationShadow2.Angle = _previousAngle2;
                        break;
                    case MeterDesignType.Luxury:
                        LuxuryNeedleRotation.Angle = angle;
                        LuxuryNeedleRotationShadow1.Angle = _previousAngle1;
                        LuxuryNeedleRotationShadow2.Angle = _previousAngle2;
                        break;
                    case MeterDesignType.Eclipse:
                        EclipseNeedleRotation.Angle = angle;
                        EclipseNeedleRotationShadow1.Angle = _previousAngle1;
                        EclipseNeedleRotationShadow2.Angle = _previousAngle2;
                        break;
                    case MeterDesignType.Racing:
                        RacingNeedleRotation.Angle = angle;
                        RacingNeedleRotationShadow1.Angle = _previousAngle1;
                        RacingNeedleRotationShadow2.Angle = _previousAngle2;
                        break;
                    case MeterDesignType.Carbon:
                        CarbonNeedleRotation.Angle = angle;
                        CarbonNeedleRotationShadow1.Angle = _previousAngle1;
                        CarbonNeedleRotationShadow2.Angle = _previousAngle2;
                        break;
                    case MeterDesignType.Stealth:
                        StealthNeedleRotation.Angle = angle;
                        StealthNeedleRotationShadow1.Angle = _previousAngle1;
                        StealthNeedleRotationShadow2.Angle = _previousAngle2;
                        break;
                    case MeterDesignType.Plasma:
                        PlasmaNeedleRotation.Angle = angle;
                        PlasmaNeedleRotationShadow1.Angle = _previousAngle1;
                        PlasmaNeedleRotationShadow2.Angle = _previousAngle2;
                        break;
                    case MeterDesignType.Titanium:
                        TitaniumNeedleRotation.Angle = angle;
                        TitaniumNeedleRotationShadow1.Angle = _previousAngle1;
                        TitaniumNeedleRotationShadow2.Angle = _previousAngle2;
                        break;
                    case MeterDesignType.HUD:
                        HUDNeedleRotation.Angle = angle;
                        HUDNeedleRotationShadow1.Angle = _previousAngle1;
                        HUDNeedleRotationShadow2.Angle = _previousAngle2;
                        break;
                    case MeterDesignType.Inferno:
                        InfernoNeedleRotation.Angle = angle;
                        InfernoNeedleRotationShadow1.Angle = _previousAngle1;
                        InfernoNeedleRotationShadow2.Angle = _previousAngle2;
                        break;
                    case MeterDesignType.Arctic:
                        ArcticNeedleRotation.Angle = angle;
                        ArcticNeedleRotationShadow1.Angle = _previousAngle1;
                        ArcticNeedleRotationShadow2.Angle = _previousAngle2;
                        break;
                    case MeterDesignType.Midnight:
                        MidnightNeedleRotation.Angle = angle;
                        MidnightNeedleRotationShadow1.Angle = _previousAngle1;
                        MidnightNeedleRotationShadow2.Angle = _previousAngle2;
                        break;
                    case MeterDesignType.Forge:
                        ForgeNeedleRotation.Angle = angle;
                        ForgeNeedleRotationShadow1.Angle = _previousAngle1;
                        ForgeNeedleRotationShadow2.Angle = _previousAngle2;
                        break;

                    case MeterDesignType.Phantom:
                        PhantomNeedleRotation.Angle = angle;
                        PhantomNeedleRotationShadow1.Angle = _previousAngle1;
                        PhantomNeedleRotationShadow2.Angle = _previousAngle2;
                        break;
                    case MeterDesignType.Quantum:
                        QuantumNeedleRotation.Angle = angle;
                        QuantumNeedleRotationShadow1.Angle = _previousAngle1;
                        QuantumNeedleRotationShadow2.Angle = _previousAngle2;
                        break;
                    case MeterDesignType.Origami:
                        OrigamiNeedleRotation.Angle = angle;
                        OrigamiNeedleRotationShadow1.Angle = _previousAngle1;
                        OrigamiNeedleRotationShadow2.Angle = _previousAngle2;
                        break;
                    case MeterDesignType.Aurora:
                        AuroraNeedleRotation.Angle = angle;
                        AuroraNeedleRotationShadow1.Angle = _previousAngle1;
                        AuroraNeedleRotationShadow2.Angle = _previousAngle2;
                        break;
                    case MeterDesignType.Bioluminescent:
                        BioluminescentNeedleRotation.Angle = angle;
                        BioluminescentNeedleRotationShadow1.Angle = _previousAngle1;
                        BioluminescentNeedleRotationShadow2.Angle = _previousAngle2;
                        break;
                    case MeterDesignType.SolarFlare:
                        SolarFlareNeedleRotation.Angle = angle;
                        SolarFlareNeedleRotationShadow1.Angle = _previousAngle1;
                        SolarFlareNeedleRotationShadow2.Angle = _previousAngle2;
                        break;
                    case MeterDesignType.Rainbow:
                        RainbowNeedleRotation.Angle = angle;
                        RainbowNeedleRotationShadow1.Angle = _previousAngle1;
                        RainbowNeedleRotationShadow2.Angle = _previousAngle2;
                        break;
                    case MeterDesignType.VU:
                        VUNeedleRotation.Angle = angle;
                        VUNeedleRotationShadow1.Angle = _previousAngle1;
                        VUNeedleRotationShadow2.Angle = _previousAngle2;
                        break;
                    case MeterDesignType.Aviation:
                        AviationNeedleRotation.Angle = angle;
                        AviationNeedleRotationShadow1.Angle = _previousAngle1;
                        AviationNeedleRotationShadow2.Angle = _previousAngle2;
                        break;
                    case MeterDesignType.Tachometer:
                        TachometerNeedleRotation.Angle = angle;
                        TachometerNeedleRotationShadow1.Angle = _previousAngle1;
                        TachometerNeedleRotationShadow2.Angle = _previousAngle2;
                        break;
                    case MeterDesignType.Pressure:
                        PressureNeedleRotation.Angle = angle;
                        PressureNeedleRotationShadow1.Angle = _previousAngle1;
                        PressureNeedleRotationShadow2.Angle = _previousAngle2;
                        break;
                    case MeterDesignType.Holographic:
                        HolographicNeedleRotation.Angle = angle;
                        HolographicNeedleRotationShadow1.Angle = _previousAngle1;
                        HolographicNeedleRotationShadow2.Angle = _previousAngle2;
                        break;
                    case MeterDesignType.Neural:
                        NeuralNeedleRotation.Angle = angle;
                        NeuralNeedleRotationShadow1.Angle = _previousAngle1;
                        NeuralNeedleRotationShadow2.Angle = _previousAngle2;
                        break;
                    case MeterDesignType.Tron:
                        TronNeedleRotation.Angle = angle;
                        TronNeedleRotationShadow1.Angle = _previousAngle1;
                        TronNeedleRotationShadow2.Angle = _previousAngle2;
                        break;
                    case MeterDesignType.Hyperspeed:
                        HyperspeedNeedleRotation.Angle = angle;
                        HyperspeedNeedleRotationShadow1.Angle = _previousAngle1;
                        HyperspeedNeedleRotationShadow2.Angle = _previousAngle2;
                        break;
                    case MeterDesignType.Mercury:
                        MercuryNeedleRotation.Angle = angle;
                        MercuryNeedleRotationShadow1.Angle = _previousAngle1;
                        MercuryNeedleRotationShadow2.Angle = _previousAngle2;
                        break;
                }

                // Extra trail paths exist only for designs set up through ApplyExtraShadows or
                // NormalizeShadowsToNeedle. They take the third and fourth oldest angles.
                if (_extraShadows.TryGetValue(config.DesignType, out var extra))
                {
                    extra.Rot3.Angle = _previousAngle3;
                    extra.Rot4.Angle = _previousAngle4;
                }

                // The history shifts from the oldest slot first, so each value moves down one
                // place before it is overwritten. Reversing the order would copy the new angle
                // into every slot and collapse the trail onto the needle.
                _previousAngle4 = _previousAngle3;
                _previousAngle3 = _previousAngle2;
                _previousAngle2 = _previousAngle1;
                _previousAngle1 = angle;

                // Progress arcs are redrawn only when the needle moved, so they share the same
                // 0.05-degree filter.
                UpdateProgressArcs(config, _currentValue);
            }

            // In RealTime mode the text shows the target value; otherwise it shows the value the
            // needle was drawn at. This runs even when the needle did not move.
            double valueToDisplay = ValueDisplayMode == ValueDisplayMode.RealTime ? _targetValue : _currentValue;
            UpdateValueDisplay(valueToDisplay);
        }

        /// <summary>
        /// Makes sure a design has two extra trail paths shaped like the second shadow. It then
        /// tints them from the first shadow's solid fill and stroke at alpha 85 and 42 out of 255.
        /// </summary>
        private void ApplyExtraShadows(
            MeterDesignType type,
            Canvas canvas2,
            System.Windows.Shapes.Path existingShadow1,
            System.Windows.Shapes.Path existingShadow2)
        {
            // The set is cached per design type in _extraShadows, which NormalizeShadowsToNeedle
            // also fills and AnimateNeedle reads. A cached set is reused, so repeated calls only
            // recolor and never add more paths.
            if (!_extraShadows.TryGetValue(type, out var extra))
            {
                // Both rotations pivot on the dial center (50, 50) and start at 180 degrees until
                // AnimateNeedle writes history angles into them.
                var rot3 = new RotateTransform(180, 50, 50);
                var rot4 = new RotateTransform(180, 50, 50);

                var shadow3 = new System.Windows.Shapes.Path
                {
                    Data = existingShadow2.Data,
                    Stretch = Stretch.None,
                    RenderTransform = rot3
                };

                var shadow4 = new System.Windows.Shapes.Path
                {
                    Data = existingShadow2.Data,
                    Stretch = Stretch.None,
                    RenderTransform = rot4
                };

                // Inserting at index 0 puts the extra paths before the existing shadows in child
                // order, so they draw beneath them. Because shadow4 is inserted second, it ends up
                // at the very bottom.
                canvas2.Children.Insert(0, shadow3);
                canvas2.Children.Insert(0, shadow4);

                extra = new ExtraShadowSet(rot3, rot4, shadow3, shadow4);
                _extraShadows[type] = extra;
            }

            // Only a SolidColorBrush fill is copied; any other brush type, or no fill, leaves the
            // extra paths' fill unchanged. A red fill of (255, 0, 0) gives the paths alpha 85 and
            // 42 over the same RGB, so the fourth path is fainter than the third.
            if (existingShadow1.Fill is SolidColorBrush fillBrush)
            {
                var c = fillBrush.Color;
                extra.Path3.Fill = new SolidColorBrush(Color.FromArgb(85, c.R, c.G, c.B));
                extra.Path4.Fill = new SolidColorBrush(Color.FromArgb(42, c.R, c.G, c.B));
            }

            // Stroke is handled the same way, and its thickness is copied too. A non-solid or
            // missing stroke leaves the extra paths' stroke as it was.
            if (existingShadow1.Stroke is SolidColorBrush strokeBrush)
            {
                var c = strokeBrush.Color;
                extra.Path3.Stroke = new SolidColorBrush(Color.FromArgb(85, c.R, c.G, c.B));
                extra.Path4.Stroke = new SolidColorBrush(Color.FromArgb(42, c.R, c.G, c.B));
                extra.Path3.StrokeThickness = existingShadow1.StrokeThickness;
                extra.Path4.StrokeThickness = existingShadow1.StrokeThickness;
            }
        }

        /// <summary>
        /// Ties all four shadows to the needle itself. The extra paths take the needle's geometry
        /// and every shadow copies its brushes, with fading coming from path opacity rather than
        /// brush alpha.
        /// </summary>
        private void NormalizeShadowsToNeedle(
            MeterDesignType type,
            Canvas canvas2,
            System.Windows.Shapes.Path needle,
            System.Windows.Shapes.Path shadow1,
            System.Windows.Shapes.Path shadow2,
            Color needleColor)
        {
            // Creation mirrors ApplyExtraShadows and uses the same per-design cache, so whichever
            // of the two runs first for a design creates the paths.
            if (!_extraShadows.TryGetValue(type, out var extra))
            {
                var rot3 = new RotateTransform(180, 50, 50);
                var rot4 = new RotateTransform(180, 50, 50);

                var shadow3 = new System.Windows.Shapes.Path
                {
                    Data = needle.Data,
                    Stretch = Stretch.None,
                    RenderTransform = rot3
                };

                var shadow4 = new System.Windows.Shapes.Path
                {
                    Data = needle.Data,
                    Stretch = Stretch.None,
                    RenderTransform = rot4
                };

                canvas2.Children.Insert(0, shadow3);
                canvas2.Children.Insert(0, shadow4);

                extra = new ExtraShadowSet(rot3, rot4, shadow3, shadow4);
                _extraShadows[type] = extra;
            }

            // Geometry is reassigned even on a cached set, so the trail follows any change to the
            // needle's shape made since the paths were created.
            extra.Path3.Data = needle.Data;
            extra.Path4.Data = needle.Data;

            // Opacities fall from 0.55 to 0.10 in step with the history slots that AnimateNeedle
            // assigns, so older positions look fainter.
            ApplyShadowVisual(shadow1, needle, 0.55);
            ApplyShadowVisual(shadow2, needle, 0.35);
            ApplyShadowVisual(extra.Path3, needle, 0.20);
            ApplyShadowVisual(extra.Path4, needle, 0.10);
        }

        /// <summary>
        /// Copies the needle's brushes onto a shadow and sets the shadow's opacity. Cloning gives
        /// the shadow its own brush, so later changes to one brush leave the other alone.
        /// </summary>
        private static void ApplyShadowVisual(
            System.Windows.Shapes.Path shadow,
            System.Windows.Shapes.Path needle,
            double pathOpacity)
        {
            shadow.Opacity = pathOpacity;
            // A null needle fill leaves the shadow with no fill.
            shadow.Fill = needle.Fill?.Clone();

            if (needle.Stroke != null)
            {
                shadow.Stroke = needle.Stroke.Clone();
                shadow.StrokeThickness = needle.StrokeThickness;
            }
            else
            {
                // Clearing the stroke when the needle has none removes any stroke that an earlier
                // call or ApplyExtraShadows left on the shadow.
                shadow.Stroke = null;
            }
        }

        /// <summary>
        /// Subtracts the same amount from each channel and clamps at minValue, which defaults to 0.
        /// Alpha is dropped, so the result is opaque. Example: (40, 120, 200) darkened by 85 gives
        /// (0, 35, 115).
        /// </summary>
        private static Color DarkenColor(Color color, int darkValue, byte minValue = 0)
        {
            int r = Math.Max(color.R - darkValue, minValue);
            int g = Math.Max(color.G - darkValue, minValue);
            int b = Math.Max(color.B - darkValue, minValue);
            return Color.FromRgb((byte)r, (byte)g, (byte)b);
        }

        /// <summary>
        /// Adds the same amount to each channel and clamps at 255. The result is opaque whatever
        /// the input alpha. Example: (200, 100, 0) lightened by 102 gives (255, 202, 102).
        /// </summary>
        private static Color LightenColor(Color color, int lightValue)
        {
            int r = Math.Min(color.R + lightValue, 255);
            int g = Math.Min(color.G + lightValue, 255);
            int b = Math.Min(color.B + lightValue, 255);
            return Color.FromRgb((byte)r, (byte)g, (byte)b);
        }

        /// <summary>
        /// Builds the needle outline pointing up in the same coordinate box whose center (50, 50)
        /// the scale ticks and extra trail rotations pivot on. The design type sets how far down
        /// the tip starts and, for the taper shapes, a separate tip position.
        /// </summary>
        private string GetNeedlePathData(NeedleType needleType, double thickness, MeterDesignType designType)
        {
            // halfWidth reduces to 0.75 × thickness; for example, a thickness of 4 gives 3.
            double halfWidth = 3.0 * (thickness / 2.0) / 2.0;
            // tipY pushes the tip down from y = 10. Designs not listed here, such as Classic,
            // Modern, ClassicCustom, Vortex and Stealth, get 0 and therefore the longest needle.
            double tipY = designType == MeterDesignType.Gauge ? 4 :
                          designType == MeterDesignType.Luxury ? 3 :
                          designType == MeterDesignType.Carbon ? 3 :
                          designType == MeterDesignType.Sport ? 2 :
                          designType == MeterDesignType.Neon ? 2 :
                          designType == MeterDesignType.Retro ? 2 :
                          designType == MeterDesignType.Racing ? 2 :
                          designType == MeterDesignType.Plasma ? 2 :
                          designType == MeterDesignType.Titanium ? 4 :
                          designType == MeterDesignType.Inferno ? 2 :
                          designType == MeterDesignType.Arctic ? 3 :
                          designType == MeterDesignType.Forge ? 4 :
                          designType == MeterDesignType.HUD ? 2 :
                          designType == MeterDesignType.Midnight ? 2 :
                          designType == MeterDesignType.Phantom ? 2 :
                          designType == MeterDesignType.Eclipse ? 2 :
                          designType == MeterDesignType.Quantum ? 2 :
                          designType == MeterDesignType.Origami ? 2 :
                          designType == MeterDesignType.Aurora ? 2 :
                          designType == MeterDesignType.Bioluminescent ? 2 :
                          designType == MeterDesignType.SolarFlare ? 2 :
                          designType == MeterDesignType.Rainbow ? 0 :
                          designType == MeterDesignType.VU ? 4 :
                          designType == MeterDesignType.Aviation ? 4 :
                          designType == MeterDesignType.Tachometer ? 4 :
                          designType == MeterDesignType.Pressure ? 6 :
                          designType == MeterDesignType.Holographic ? 2 :
                          designType == MeterDesignType.Neural ? 2 :
                          designType == MeterDesignType.Tron ? 2 :
                          designType == MeterDesignType.Hyperspeed ? 2 :
                          designType == MeterDesignType.Mercury ? 4 :
                          0;
            // tipOffset is used only by the StickTaper shapes; designs not listed here, such as
            // Vortex, fall back to 2.
            double tipOffset = designType == MeterDesignType.Gauge ? 8 :
                               designType == MeterDesignType.Luxury ? 7 :
                               designType == MeterDesignType.Carbon ? 7 :
                               designType == MeterDesignType.Sport ? 6 :
                               designType == MeterDesignType.Neon ? 5 :
                               designType == MeterDesignType.Retro ? 5 :
                               designType == MeterDesignType.Racing ? 5 :
                               designType == MeterDesignType.Classic ? 3 :
                               designType == MeterDesignType.ClassicCustom ? 3 :
                               designType == MeterDesignType.Modern ? 2 :
                               designType == MeterDesignType.Eclipse ? 2 :
                               designType == MeterDesignType.Titanium ? 8 :
                               designType == MeterDesignType.Forge ? 8 :
                               designType == MeterDesignType.Arctic ? 7 :
                               designType == MeterDesignType.Inferno ? 5 :
                               designType == MeterDesignType.Plasma ? 5 :
                               designType == MeterDesignType.HUD ? 2 :
                               designType == MeterDesignType.Midnight ? 3 :
                               designType == MeterDesignType.Phantom ? 3 :
                               designType == MeterDesignType.Stealth ? 3 :
                               designType == MeterDesignType.Quantum ? 3 :
                               designType == MeterDesignType.Origami ? 5 :
                               designType == MeterDesignType.Aurora ? 3 :
                               designType == MeterDesignType.Bioluminescent ? 3 :
                               designType == MeterDesignType.SolarFlare ? 5 :
                               designType == MeterDesignType.Rainbow ? 3 :
                               designType == MeterDesignType.VU ? 7 :
                               designType == MeterDesignType.Aviation ? 7 :
                               designType == MeterDesignType.Tachometer ? 7 :
                               designType == MeterDesignType.Pressure ? 8 :
                               designType == MeterDesignType.Holographic ? 3 :
                               designType == MeterDesignType.Neural ? 5 :
                               designType == MeterDesignType.Tron ? 5 :
                               designType == MeterDesignType.Hyperspeed ? 5 :
                               designType == MeterDesignType.Mercury ? 7 :
                               2;
            // For Mercury, with tipY 4, the tip sits at y = 14 and midY becomes 32.
            double needleTipY = tipY + 10;
            double midY = 30 + tipY / 2;
            double bottomY = 50;
            double baseY = 53;
            // For Mercury the taper tip sits at 8 + 7 = 15.
            double taperTipY = 8 + tipOffset;
            double centerX = 50;
            double leftX = 50 - halfWidth;
            double rightX = 50 + halfWidth;

            string pathData;

            // Every case formats through FormattableString.Invariant, so decimals always use a
            // period. Under a culture with a comma decimal separator, the markup would otherwise
            // turn a value like 47.5 into two numbers.
            switch (needleType)
            {
                case NeedleType.Arrow:
                    // Arrow: tip, left shoulder on the pivot line, a tail point 3 below the pivot,
                    // then the right shoulder. Mercury at thickness 4 yields "M 50,14 L 47,50 L
                    // 50,53 L 53,50 Z".
                    pathData = FormattableString.Invariant($"M {centerX},{needleTipY} L {leftX},{bottomY} L {centerX},{baseY} L {rightX},{bottomY} Z");
                    break;
                case NeedleType.Line:
                    // Line: a rectangle halfWidth wide that runs from the tip down to y = 52, just
                    // past the pivot.
                    pathData = FormattableString.Invariant($"M {50 - halfWidth / 2},{needleTipY} L {50 - halfWidth / 2},52 L {50 + halfWidth / 2},52 L {50 + halfWidth / 2},{needleTipY} Z");
                    break;
                case NeedleType.Tapered:
                    // Tapered: narrow at midY (a third of halfWidth on each side), full width at y
                    // = 50, closing through (50, 53) below the pivot.
                    pathData = FormattableString.Invariant($"M 50,{needleTipY} L {50 - halfWidth / 3},{midY} L {50d - halfWidth},50 L 50,53 L {50d + halfWidth},{bottomY} L {50d + halfWidth / 3},{midY} Z");
                    break;
                case NeedleType.Diamond:
                    // Diamond: widest at y = 35 + tipY / 2, narrowing to half width on the pivot
                    // line, with no point below it.
                    pathData = FormattableString.Invariant($"M {centerX},{needleTipY} L {50 - halfWidth},{35 + tipY / 2} L {50 - halfWidth / 2},50 L {50 + halfWidth / 2},50 L {50 + halfWidth},{35 + tipY / 2} Z");
                    break;
                case NeedleType.Stick:
                    // Stick starts 2 above the usual tip and runs down to y = 60, 10 past the
                    // pivot, widening from 0.3 to 0.4 × halfWidth on each side. StickOver builds
                    // identical geometry.
                    pathData = FormattableString.Invariant($"M {50 - halfWidth * 0.3},{needleTipY - 2} L {50 + halfWidth * 0.3},{needleTipY - 2} L {50 + halfWidth * 0.4},60 L {50 - halfWidth * 0.4},60 Z");
                    break;
                case NeedleType.StickOver:
                    pathData = FormattableString.Invariant($"M {50 - halfWidth * 0.3},{needleTipY - 2} L {50 + halfWidth * 0.3},{needleTipY - 2} L {50 + halfWidth * 0.4},60 L {50 - halfWidth * 0.4},60 Z");
                    break;
                case NeedleType.StickTaper:
                    // StickTaper is a triangle from taperTipY to a base at y = 58. For Mercury at
                    // thickness 4 its points are (50, 15), (53.6, 58) and (46.4, 58);
                    // StickTaperOver is identical.
                    pathData = FormattableString.Invariant($"M {50},{taperTipY} L {50 + halfWidth * 1.2},58 L {50 - halfWidth * 1.2},58 Z");
                    break;
                case NeedleType.StickTaperOver:
                    pathData = FormattableString.Invariant($"M {50},{taperTipY} L {50 + halfWidth * 1.2},58 L {50 - halfWidth * 1.2},58 Z");
                    break;
                case NeedleType.Dagger:
                    // Dagger: shoulders 8 below the tip at 1.7 × halfWidth, narrowing to 1.3 ×
                    // halfWidth on the pivot line.
                    pathData = FormattableString.Invariant($"M 50,{needleTipY} L {50 - halfWidth * 1.7},{needleTipY + 8} L {50 - halfWidth * 1.3},50 L {50 + halfWidth * 1.3},50 L {50 + halfWidth * 1.7},{needleTipY + 8} Z");
                    break;
                case NeedleType.Broadhead:
                    // Broadhead: widest, at twice halfWidth, at a fixed y = 45 whatever the tip
                    // position, then stepping in to 0.67 × halfWidth at y = 50.
                    pathData = FormattableString.Invariant($"M 50,{needleTipY} L {50 - halfWidth * 2},45 L {50 - halfWidth * 0.67},50 L {50 + halfWidth * 0.67},50 L {50 + halfWidth * 2},45 Z");
                    break;
                case NeedleType.Thin:
                    // Thin: a plain triangle whose base is 0.8 × halfWidth wide on the pivot line.
                    pathData = FormattableString.Invariant($"M 50,{needleTipY} L {50 - halfWidth * 0.4},50 L {50 + halfWidth * 0.4},50 Z");
                    break;
                default:
                    // Needle types not matched above fall back to the Arrow shape.
                    pathData = FormattableString.Invariant($"M {centerX},{needleTipY} L {leftX},{bottomY} L {centerX},{baseY} L {rightX},{bottomY} Z");
                    break;
            }

            return pathData;
        }
    }
}

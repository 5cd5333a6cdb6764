/*
 * Renders one meter that can take many designs; each design has its own root element, main needle,
 * value text and mode text. A new Configuration goes through ApplyConfiguration, which brings the
 * chosen design into the visual tree, clears the render cache, queues a needle animation, applies
 * that design's settings and fonts, and refreshes the mode label and availability overlay.
 * CurrentValue stores a target in _targetValue and animates the needle. RawValue only rewrites the
 * value text. Every text update first switches on Configuration.DesignType and returns early while
 * Configuration is null, so text updates only appear once a configuration is set.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ManyMeters.Models;

namespace ManyMeters.Controls
{
    public partial class MeterControl : UserControl
    {
        /// <summary>
        /// The active meter configuration. The text helpers below read it on every call and do
        /// nothing while it is null.
        /// </summary>
        public MeterConfiguration? Configuration
        {
            get => (MeterConfiguration?)GetValue(ConfigurationProperty);
            set => SetValue(ConfigurationProperty, value);
        }

        public string? MetricName
        {
            get => (string?)GetValue(MetricNameProperty);
            set => SetValue(MetricNameProperty, value);
        }

        /// <summary>
        /// Sends a new name to the mode label of the active design only. A null value fails the
        /// string pattern and is ignored, so clearing MetricName leaves the old label text in
        /// place.
        /// </summary>
        private static void OnMetricNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is MeterControl control && e.NewValue is string metricName)
            {
                // Only the active design's label changes. That is why ApplyConfiguration calls
                // UpdateModeLabel again after a design switch: the newly shown design would
                // otherwise keep stale text.
                control.UpdateModeLabel(metricName);
            }
        }

        public double CurrentValue
        {
            get => (double)GetValue(CurrentValueProperty);
            set => SetValue(CurrentValueProperty, value);
        }

        /// <summary>
        /// Stores the new value as the needle target, then starts the animation toward it. The
        /// target must be written first because AnimateNeedle works toward _targetValue.
        /// </summary>
        private static void OnCurrentValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is MeterControl control && e.NewValue is double value)
            {
                // RefreshRawValueText also reads this target in RealTime mode, so raw-value text
                // can follow it before the needle arrives.
                control._targetValue = value;
                control.AnimateNeedle();
            }
        }

        public bool ShowUnlicensedLabel
        {
            get => (bool)GetValue(ShowUnlicensedLabelProperty);
            set => SetValue(ShowUnlicensedLabelProperty, value);
        }

        /// <summary>
        /// Shows or hides the clickable unlicensed label.
        /// </summary>
        private static void OnShowUnlicensedLabelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is MeterControl control && e.NewValue is bool visible)
            {
                // Collapsed rather than Hidden, so the hidden label takes no layout space.
                control.UnlicensedLabel.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public bool IsMetricAvailable
        {
            get => (bool)GetValue(IsMetricAvailableProperty);
            set => SetValue(IsMetricAvailableProperty, value);
        }

        /// <summary>
        /// Runs the availability refresh on any change, without checking the new value.
        /// ApplyAvailabilityVisibility reads IsMetricAvailable itself.
        /// </summary>
        private static void OnIsMetricAvailableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is MeterControl control)
            {
                control.ApplyAvailabilityVisibility();
            }
        }

        public double RawValue
        {
            get => (double)GetValue(RawValueProperty);
            set => SetValue(RawValueProperty, value);
        }

        /// <summary>
        /// Keeps raw-value updates cheap. The needle and its cached angles depend only on
        /// CurrentValue, so a raw reading never restarts the animation.
        /// </summary>
        private static void OnRawValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only refresh the displayed raw value text — don't touch the needle angle or position state
            if (d is MeterControl control)
            {
                control.RefreshRawValueText();
            }
        }

        /// <summary>
        /// Repeats the useRawUnit test from SetValueText. When that test fails, the text shows a
        /// percentage that RawValue cannot change, so the method returns without redrawing. When it
        /// passes, the redraw uses the same percentage the display already uses. For example, with
        /// RealTime mode, _targetValue 72 and _currentValue 65, the method passes 72.
        /// </summary>
        private void RefreshRawValueText()
        {
            var config = Configuration;
            if (config == null) return;
            if (!config.ShowRawValue) return;
            // An empty unit or "%" means percentage display, so raw values are not shown for them.
            if (string.IsNullOrEmpty(RawValueUnit) || RawValueUnit == "%") return;
            // Re-render the value display using the current percentage, which will pick up the new RawValue
            double displayVal = ValueDisplayMode == ValueDisplayMode.RealTime ? _targetValue : _currentValue;
            // The percentage argument only matters on the percentage path. On the raw path
            // SetValueText formats RawValue, which is the value that changed.
            UpdateValueDisplay(displayVal);
        }

        public string RawValueUnit
        {
            get => (string)GetValue(RawValueUnitProperty);
            set => SetValue(RawValueUnitProperty, value);
        }

        public ValueDisplayMode ValueDisplayMode
        {
            get => (ValueDisplayMode)GetValue(ValueDisplayModeProperty);
            set => SetValue(ValueDisplayModeProperty, value);
        }

        public NeedleMovement NeedleMovement
        {
            get => (NeedleMovement)GetValue(NeedleMovementProperty);
            set => SetValue(NeedleMovementProperty, value);
        }

        /// <summary>
        /// No space is put between number and unit, so any spacing must be part of the unit string.
        /// Worked examples: 56.34 with "MHz" gives "56.3MHz"; 1234.6 with " KB/s" gives "1235
        /// KB/s".
        /// </summary>
        private string FormatRawValue(double rawValue, string unit)
        {
            // We strictly don't want decimals for anything >= 100
            // For < 100 we keep 1 decimal place so small values like 56 MHz look precise but clean
            if (rawValue >= 100)
            {
                return $"{rawValue:F0}{unit}";
            }
            else
            {
                return $"{rawValue:F1}{unit}";
            }
        }

        /// <summary>
        /// Length counts every character of the formatted text, unit included. With a base of 8:
        /// "56.3MHz" has 7 characters and gets 8 × 0.65 = 5.2; "12.0%" has 5 and gets 6.4; "9.0V"
        /// has 4 and keeps 8.
        /// </summary>
        private double GetRawValueFontSize(string text, double baseFontSize)
        {
            // Scale down font size progressively if the string is long
            // to prevent it from overflowing the meter width.
            if (text.Length <= 4) return baseFontSize;
            if (text.Length <= 6) return baseFontSize * 0.8;
            if (text.Length <= 8) return baseFontSize * 0.65;
            return baseFontSize * 0.55; // e.g., 123450 KB/s
        }

        /// <summary>
        /// Writes either the raw reading with its unit, or the percentage, into the given text
        /// block. It then sets the font size for that text.
        /// </summary>
        private void SetValueText(TextBlock textBlock, double percentValue, double baseFontSize)
        {
            var config = Configuration;
            if (config == null) return;

            // Determine if we should show the raw unit string instead of the percentage
            bool useRawUnit = config.ShowRawValue
                              && !string.IsNullOrEmpty(RawValueUnit)
                              && RawValueUnit != "%";

            if (useRawUnit)
            {
                // The null-forgiving operator is justified here because useRawUnit already ruled
                // out a null or empty unit.
                string formatted = FormatRawValue(RawValue, RawValueUnit!);
                textBlock.Text = formatted;
                // The size is derived from the formatted string, so a long unit shrinks the text
                // as much as a long number does.
                textBlock.FontSize = GetRawValueFontSize(formatted, baseFontSize);
            }
            else
            {
                // The percentage keeps one decimal. For example, 42.37 becomes "42.4%" and 0
                // becomes "0.0%".
                textBlock.Text = $"{percentValue:F1}%";
                // The font size is reset on this path too. Otherwise a size shrunk by an earlier
                // raw string would remain after switching back to percentages.
                textBlock.FontSize = baseFontSize;
            }
        }

        /// <summary>
        /// Chooses the active design's value text block and its base font size, then calls
        /// SetValueText. Most designs use 8, some use 6 or 7, and Pressure uses 2.4. With Pressure
        /// and a 7-character raw string, the size becomes 2.4 × 0.65 = 1.56. A design type with no
        /// case here leaves every text untouched.
        /// </summary>
        private void UpdateValueDisplay(double value)
        {
            var config = Configuration;
            if (config == null) return;

            switch (config.DesignType)
            {
                case MeterDesignType.Classic:
                    SetValueText(ClassicValueText, value, 8);
                    break;
                case MeterDesignType.Modern:
                    SetValueText(ModernValueText, value, 8);
                    break;
                case MeterDesignType.Vortex:
                    SetValueText(VortexValueText, value, 8);
                    break;
                case MeterDesignType.ClassicCustom:
                    SetValueText(ClassicCustomValueText, value, 8);
                    break;
                case MeterDesignType.Neon:
                    SetValueText(NeonValueText, value, 8);
                    break;
                case MeterDesignType.Gauge:
                    SetValueText(GaugeValueText, value, 8);
                    break;
                case MeterDesignType.Sport:
                    SetValueText(SportValueText, value, 8);
                    break;
                case MeterDesignType.Retro:
                    SetValueText(RetroValueText, value, 8);
                    break;
                case MeterDesignType.Luxury:
                    SetValueText(LuxuryValueText, value, 8);
                    break;
                case MeterDesignType.Eclipse:
                    SetValueText(EclipseValueText, value, 8);
                    break;
                case MeterDesignType.Racing:
                    SetValueText(RacingValueText, value, 8);
                    break;
                case MeterDesignType.Carbon:
                    SetValueText(CarbonValueText, value, 8);
                    break;
                case MeterDesignType.Stealth:
                    SetValueText(StealthValueText, value, 8);
                    break;
                case MeterDesignType.Plasma:
                    SetValueText(PlasmaValueText, value, 8);
                    break;
                case MeterDesignType.Titanium:
                    SetValueText(TitaniumValueText, value, 8);
                    break;
                case MeterDesignType.HUD:
                    SetValueText(HUDValueText, value, 8);
                    break;
                case MeterDesignType.Inferno:
                    SetValueText(InfernoValueText, value, 8);
                    break;
                case MeterDesignType.Arctic:
                    SetValueText(ArcticValueText, value, 8);
                    break;
                case MeterDesignType.Midnight:
                    SetValueText(MidnightValueText, value, 8);
                    break;
                case MeterDesignType.Forge:
                    SetValueText(ForgeValueText, value, 8);
                    break;
                case MeterDesignType.Phantom:
                    SetValueText(PhantomValueText, value, 8);
                    break;
                case MeterDesignType.Quantum:
                    SetValueText(QuantumValueText, value, 6);
                    break;
                case MeterDesignType.Origami:
                    SetValueText(OrigamiValueText, value, 8);
                    break;
                case MeterDesignType.Aurora:
                    SetValueText(AuroraValueText, value, 6);
                    break;
                case MeterDesignType.Bioluminescent:
                    SetValueText(BioluminescentValueText, value, 6);
                    break;
                case MeterDesignType.SolarFlare:
                    SetValueText(SolarFlareValueText, value, 6);
                    break;
                case MeterDesignType.Rainbow:
                    SetValueText(RainbowValueText, value, 6);
                    break;
                case MeterDesignType.VU:
                    SetValueText(VUValueText, value, 8);
                    break;
                case MeterDesignType.Aviation:
                    SetValueText(AviationValueText, value, 8);
                    break;
                case MeterDesignType.Tachometer:
                    SetValueText(TachometerValueText, value, 8);
                    break;
                case MeterDesignType.Pressure:
                    SetValueText(PressureValueText, value, 2.4);
                    break;
                case MeterDesignType.Holographic:
                    SetValueText(HolographicValueText, value, 6);
                    break;
                case MeterDesignType.Neural:
                    SetValueText(NeuralValueText, value, 6);
                    break;
                case MeterDesignType.Tron:
                    SetValueText(TronValueText, value, 6);
                    break;
                case MeterDesignType.Hyperspeed:
                    SetValueText(HyperspeedValueText, value, 7);
                    break;
                case MeterDesignType.Mercury:
                    SetValueText(MercuryValueText, value, 8);
                    break;
            }
        }

        /// <summary>
        /// Writes the metric name into the active design's mode text block only. The switch lists
        /// the same designs as UpdateValueDisplay; a design type without a case is silently
        /// skipped.
        /// </summary>
        private void UpdateModeLabel(string metricName)
        {
            var config = Configuration;
            if (config == null) return;
            switch (config.DesignType)
            {
                case MeterDesignType.Classic:
                    ClassicModeText.Text = metricName;
                    break;
                case MeterDesignType.Modern:
                    ModernModeText.Text = metricName;
                    break;
                case MeterDesignType.Vortex:
                    VortexModeText.Text = metricName;
                    break;
                case MeterDesignType.ClassicCustom:
                    ClassicCustomModeText.Text = metricName;
                    break;
                case MeterDesignType.Neon:
                    NeonModeText.Text = metricName;
                    break;
                case MeterDesignType.Gauge:
                    GaugeModeText.Text = metricName;
                    break;
                case MeterDesignType.Sport:
                    SportModeText.Text = metricName;
                    break;
                case MeterDesignType.Retro:
                    RetroModeText.Text = metricName;
                    break;
                case MeterDesignType.Luxury:
                    LuxuryModeText.Text = metricName;
                    break;
                case MeterDesignType.Eclipse:
                    EclipseModeText.Text = metricName;
                    break;
                case MeterDesignType.Racing:
                    RacingModeText.Text = metricName;
                    break;
                case MeterDesignType.Carbon:
                    CarbonModeText.Text = metricName;
                    break;
                case MeterDesignType.Stealth:
                    StealthModeText.Text = metricName;
                    break;
                case MeterDesignType.Plasma:
                    PlasmaModeText.Text = metricName;
                    break;
                case MeterDesignType.Titanium:
                    TitaniumModeText.Text = metricName;
                    break;
                case MeterDesignType.HUD:
                    HUDModeText.Text = metricName;
                    break;
                case MeterDesignType.Inferno:
                    InfernoModeText.Text = metricName;
                    break;
                case MeterDesignType.Arctic:
                    ArcticModeText.Text = metricName;
                    break;
                case MeterDesignType.Midnight:
                    MidnightModeText.Text = metricName;
                    break;
                case MeterDesignType.Forge:
                    ForgeModeText.Text = metricName;
                    break;
                case MeterDesignType.Phantom:
                    PhantomModeText.Text = metricName;
                    break;
                case MeterDesignType.Quantum:
                    QuantumModeText.Text = metricName;
                    break;
                case MeterDesignType.Origami:
                    OrigamiModeText.Text = metricName;
                    break;
                case MeterDesignType.Aurora:
                    AuroraModeText.Text = metricName;
                    break;
                case MeterDesignType.Bioluminescent:
                    BioluminescentModeText.Text = metricName;
                    break;
                case MeterDesignType.SolarFlare:
                    SolarFlareModeText.Text = metricName;
                    break;
                case MeterDesignType.Rainbow:
                    RainbowModeText.Text = metricName;
                    break;
                case MeterDesignType.VU:
                    VUModeText.Text = metricName;
                    break;
                case MeterDesignType.Aviation:
                    AviationModeText.Text = metricName;
                    break;
                case MeterDesignType.Tachometer:
                    TachometerModeText.Text = metricName;
                    break;
                case MeterDesignType.Pressure:
                    PressureModeText.Text = metricName;
                    break;
                case MeterDesignType.Holographic:
                    HolographicModeText.Text = metricName;
                    break;
                case MeterDesignType.Neural:
                    NeuralModeText.Text = metricName;
                    break;
                case MeterDesignType.Tron:
                    TronModeText.Text = metricName;
                    break;
                case MeterDesignType.Hyperspeed:
                    HyperspeedModeText.Text = metricName;
                    break;
                case MeterDesignType.Mercury:
                    MercuryModeText.Text = metricName;
                    break;
            }
        }

        /// <summary>
        /// The lookup is built on first access and then reused, because ??= assigns only while the
        /// field is null. First access must come after InitializeComponent has set the named
        /// elements; otherwise the entries would hold nulls that are cached for good.
        /// </summary>
        private Dictionary<MeterDesignType, DesignVisualSet> DesignVisuals =>
            _designVisuals ??= BuildDesignVisuals();

        /// <summary>
        /// Maps each design type to its root element, main needle path and value text block. The
        /// mode text is not part of this set and is reached only through the switches.
        /// </summary>
        private Dictionary<MeterDesignType, DesignVisualSet> BuildDesignVisuals() => new()
        {
            [MeterDesignType.Classic] = new(ClassicDesign, ClassicNeedleMain, ClassicValueText),
            [MeterDesignType.Modern] = new(ModernDesign, ModernNeedleMain, ModernValueText),
            [MeterDesignType.Vortex] = new(VortexDesign, VortexNeedleMain, VortexValueText),
            [MeterDesignType.ClassicCustom] = new(ClassicCustomDesign, ClassicCustomNeedleMain, ClassicCustomValueText),
            [MeterDesignType.Neon] = new(NeonDesign, NeonNeedleMain, NeonValueText),
            [MeterDesignType.Gauge] = new(GaugeDesign, GaugeNeedleMain, GaugeValueText),
            [MeterDesignType.Sport] = new(SportDesign, SportNeedleMain, SportValueText),
            [MeterDesignType.Retro] = new(RetroDesign, RetroNeedleMain, RetroValueText),
            [MeterDesignType.Luxury] = new(LuxuryDesign, LuxuryNeedleMain, LuxuryValueText),
            [MeterDesignType.Eclipse] = new(EclipseDesign, EclipseNeedleMain, EclipseValueText),
            [MeterDesignType.Racing] = new(RacingDesign, RacingNeedleMain, RacingValueText),
            [MeterDesignType.Carbon] = new(CarbonDesign, CarbonNeedleMain, CarbonValueText),
            [MeterDesignType.Stealth] = new(StealthDesign, StealthNeedleMain, StealthValueText),
            [MeterDesignType.Plasma] = new(PlasmaDesign, PlasmaNeedleMain, PlasmaValueText),
            [MeterDesignType.Titanium] = new(TitaniumDesign, TitaniumNeedleMain, TitaniumValueText),
            [MeterDesignType.HUD] = new(HUDDesign, HUDNeedleMain, HUDValueText),
            [MeterDesignType.Inferno] = new(InfernoDesign, InfernoNeedleMain, InfernoValueText),
            [MeterDesignType.Arctic] = new(ArcticDesign, ArcticNeedleMain, ArcticValueText),
            [MeterDesignType.Midnight] = new(MidnightDesign, MidnightNeedleMain, MidnightValueText),
            [MeterDesignType.Forge] = new(ForgeDesign, ForgeNeedleMain, ForgeValueText),
            [MeterDesignType.Phantom] = new(PhantomDesign, PhantomNeedleMain, PhantomValueText),
            [MeterDesignType.Quantum] = new(QuantumDesign, QuantumNeedleMain, QuantumValueText),
            [MeterDesignType.Origami] = new(OrigamiDesign, OrigamiNeedleMain, OrigamiValueText),
            [MeterDesignType.Aurora] = new(AuroraDesign, AuroraNeedleMain, AuroraValueText),
            [MeterDesignType.Bioluminescent] = new(BioluminescentDesign, BioluminescentNeedleMain, BioluminescentValueText),
            [MeterDesignType.SolarFlare] = new(SolarFlareDesign, SolarFlareNeedleMain, SolarFlareValueText),
            [MeterDesignType.Rainbow] = new(RainbowDesign, RainbowNeedleMain, RainbowValueText),
            [MeterDesignType.VU] = new(VUDesign, VUNeedleMain, VUValueText),
            [MeterDesignType.Aviation] = new(AviationDesign, AviationNeedleMain, AviationValueText),
            [MeterDesignType.Tachometer] = new(TachometerDesign, TachometerNeedleMain, TachometerValueText),
            [MeterDesignType.Pressure] = new(PressureDesign, PressureNeedleMain, PressureValueText),
            [MeterDesignType.Holographic] = new(HolographicDesign, HolographicNeedleMain, HolographicValueText),
            [MeterDesignType.Neural] = new(NeuralDesign, NeuralNeedleMain, NeuralValueText),
            [MeterDesignType.Tron] = new(TronDesign, TronNeedleMain, TronValueText),
            [MeterDesignType.Hyperspeed] = new(HyperspeedDesign, HyperspeedNeedleMain, HyperspeedValueText),
            [MeterDesignType.Mercury] = new(MercuryDesign, MercuryNeedleMain, MercuryValueText),
        };

        /// <summary>
        /// Each of these four angles starts at 180 degrees.
        /// </summary>
        private double _previousAngle1 = 180d;
        private double _previousAngle2 = 180d;
        private double _previousAngle3 = 180d;
        private double _previousAngle4 = 180d;
        /// <summary>
        /// Readonly: entries may be added or removed, but the dictionary instance stays the same
        /// for the control's lifetime.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<MeterDesignType, ExtraShadowSet> _extraShadows = new();
        /// <summary>
        /// NaN serves as "nothing drawn yet". Every comparison with NaN is false, so a fresh value
        /// can never be taken for an unchanged arc end. ApplyConfiguration resets this to NaN after
        /// each design switch.
        /// </summary>
        private double _lastArcEndAngle = double.NaN;
        /// <summary>
        /// Reset together with _lastArcEndAngle, so the first draw after a configuration change
        /// cannot be skipped as unchanged.
        /// </summary>
        private double _lastRenderedAngle = double.NaN;
        /// <summary>
        /// The latest CurrentValue, which the needle moves toward.
        /// </summary>
        private double _targetValue;
        /// <summary>
        /// The value shown while ValueDisplayMode is not RealTime. It may lag behind _targetValue.
        /// </summary>
        private double _currentValue;
        // Starts as no design, so that the first SwitchDesign always shows one
        private MeterDesignType _currentVisibleDesign = (MeterDesignType)(-1);
        /// <summary>
        /// Starts false; it is consulted by UnloadInitialNonVisibleDesigns.
        /// </summary>
        private bool _initialUnloadDone;
        /// <summary>
        /// Null until first filled. For each design it holds the main needle path and two shadow
        /// paths.
        /// </summary>
        private Dictionary<MeterDesignType, (System.Windows.Shapes.Path Main, System.Windows.Shapes.Path Shadow1, System.Windows.Shapes.Path Shadow2)>? _needlePaths;
        private Dictionary<MeterDesignType, DesignVisualSet>? _designVisuals;

        /// <summary>
        /// Per-design lists of UI elements. The dictionary is created up front and never replaced,
        /// so entries persist across design switches.
        /// </summary>
        private readonly Dictionary<MeterDesignType, List<UIElement>> _detachedChildren = new();

        /// <summary>
        /// InitializeComponent builds the XAML tree and assigns the named elements. Every method
        /// above that touches a design's text or needle depends on it having run.
        /// </summary>
        public MeterControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Looks up the view model through the application's main window. The license settings open
        /// only when that window's DataContext is a MainViewModel.
        /// </summary>
        private void UnlicensedLabel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (System.Windows.Application.Current.MainWindow?.DataContext is ViewModels.MainViewModel vm)
            {
                vm.OpenLicenseSettings();
            }
            // Set unconditionally, so the click never bubbles to parent elements, even when no
            // view model was found.
            e.Handled = true;
        }

        /// <summary>
        /// Only a non-null MeterConfiguration is applied. Setting Configuration to null leaves the
        /// current design and its settings on screen.
        /// </summary>
        private static void OnConfigurationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is MeterControl control && e.NewValue is MeterConfiguration config)
            {
                control.ApplyConfiguration(config);
            }
        }

        /// <summary>
        /// Order matters here. Unload and switch come first so the design's elements are in the
        /// tree; then the render cache is cleared; then the animation is queued. After that,
        /// design-specific settings and fonts are applied, followed by common needle settings, the
        /// mode label and the availability overlay.
        /// </summary>
        private void ApplyConfiguration(MeterConfiguration config)
        {
            // Runs before SwitchDesign and receives the requested design, so that design is spared
            // when the others are unloaded.
            UnloadInitialNonVisibleDesigns(config.DesignType);

            // Bring the requested design into the visual tree first
            SwitchDesign(config.DesignType);

            // Visuals are now ready — reset render cache for new values
            _lastRenderedAngle = double.NaN;
            // Both cached angles are cleared only after the switch. The next draw for the new
            // visuals then starts from "nothing drawn" instead of comparing against angles from
            // the old design.
            _lastArcEndAngle = double.NaN;

            // Queued rather than called directly. The animation therefore runs after this method
            // returns, once the design and needle settings below have been applied, and after any
            // higher-priority dispatcher work.
            Dispatcher.BeginInvoke(new Action(AnimateNeedle),
                System.Windows.Threading.DispatcherPriority.Render);

            // Apply type-specific properties + fonts per design
            switch (config.DesignType)
            {
                // Each case applies the design-specific configuration and then the font settings
                // for that design's mode and value text. A design type without a case gets neither
                // step, though the common needle settings below still apply.
                case MeterDesignType.Classic:
                    ApplyClassicConfiguration(config);
                    ApplyTextSettings(config, ClassicModeText, ClassicValueText);
                    break;

                case MeterDesignType.Modern:
                    ApplyModernConfiguration(config);
                    ApplyTextSettings(config, ModernModeText, ModernValueText);
                    break;

                case MeterDesignType.Vortex:
                    ApplyVortexConfiguration(config);
                    ApplyTextSettings(config, VortexModeText, VortexValueText);
                    break;

                case MeterDesignType.ClassicCustom:
                    ApplyClassicCustomConfiguration(config);
                    ApplyTextSettings(config, ClassicCustomModeText, ClassicCustomValueText);
                    break;

                case MeterDesignType.Neon:
                    ApplyNeonConfiguration(config);
                    ApplyTextSettings(config, NeonModeText, NeonValueText);
                    break;

                case MeterDesignType.Gauge:
                    ApplyGaugeConfiguration(config);
                    ApplyTextSettings(config, GaugeModeText, GaugeValueText);
                    break;

                case MeterDesignType.Sport:
                    ApplySportConfiguration(config);
                    ApplyTextSettings(config, SportModeText, SportValueText);
                    break;

                case MeterDesignType.Retro:
                    ApplyRetroConfiguration(config);
                    ApplyTextSettings(config, RetroModeText, RetroValueText);
                    break;

                case MeterDesignType.Luxury:
                    ApplyLuxuryConfiguration(config);
                    ApplyTextSettings(config, LuxuryModeText, LuxuryValueText);
                    break;

                case MeterDesignType.Eclipse:
                    ApplyEclipseConfiguration(config);
                    ApplyTextSettings(config, EclipseModeText, EclipseValueText);
                    break;

                case MeterDesignType.Racing:
                    ApplyRacingConfiguration(config);
                    ApplyTextSettings(config, RacingModeText, RacingValueText);
                    break;

                case MeterDesignType.Carbon:
                    ApplyCarbonConfiguration(config);
                    ApplyTextSettings(config, CarbonModeText, CarbonValueText);
                    break;

                case MeterDesignType.Stealth:
                    ApplyStealthConfiguration(config);
                    ApplyTextSettings(config, StealthModeText, StealthValueText);
                    break;

                case MeterDesignType.Plasma:
                    ApplyPlasmaConfiguration(config);
                    ApplyTextSettings(config, PlasmaModeText, PlasmaValueText);
                    break;

                case MeterDesignType.Titanium:
                    ApplyTitaniumConfiguration(config);
                    ApplyTextSettings(config, TitaniumModeText, TitaniumValueText);
                    break;

                case MeterDesignType.HUD:
                    ApplyHUDConfiguration(config);
                    ApplyTextSettings(config, HUDModeText, HUDValueText);
                    break;

                case MeterDesignType.Inferno:
                    ApplyInfernoConfiguration(config);
                    ApplyTextSettings(config, InfernoModeText, InfernoValueText);
                    break;

                case MeterDesignType.Arctic:
                    ApplyArcticConfiguration(config);
                    ApplyTextSettings(config, ArcticModeText, ArcticValueText);
                    break;

                case MeterDesignType.Midnight:
                    ApplyMidnightConfiguration(config);
                    ApplyTextSettings(config, MidnightModeText, MidnightValueText);
                    break;

                case MeterDesignType.Forge:
                    ApplyForgeConfiguration(config);
                    ApplyTextSettings(config, ForgeModeText, ForgeValueText);
                    break;

                case MeterDesignType.Phantom:
                    ApplyPhantomConfiguration(config);
                    ApplyTextSettings(config, PhantomModeText, PhantomValueText);
                    break;

                case MeterDesignType.Quantum:
                    ApplyQuantumConfiguration(config);
                    ApplyTextSettings(config, QuantumModeText, QuantumValueText);
                    break;

                case MeterDesignType.Origami:
                    ApplyOrigamiConfiguration(config);
                    ApplyTextSettings(config, OrigamiModeText, OrigamiValueText);
                    break;

                case MeterDesignType.Aurora:
                    ApplyAuroraConfiguration(config);
                    ApplyTextSettings(config, AuroraModeText, AuroraValueText);
                    break;

                case MeterDesignType.Bioluminescent:
                    ApplyBioluminescentConfiguration(config);
                    ApplyTextSettings(config, BioluminescentModeText, BioluminescentValueText);
                    break;

                case MeterDesignType.SolarFlare:
                    ApplySolarFlareConfiguration(config);
                    ApplyTextSettings(config, SolarFlareModeText, SolarFlareValueText);
                    break;

                case MeterDesignType.Rainbow:
                    ApplyRainbowConfiguration(config);
                    ApplyTextSettings(config, RainbowModeText, RainbowValueText);
                    break;

                case MeterDesignType.VU:
                    ApplyVUConfiguration(config);
                    ApplyTextSettings(config, VUModeText, VUValueText);
                    break;

                case MeterDesignType.Aviation:
                    ApplyAviationConfiguration(config);
                    ApplyTextSettings(config, AviationModeText, AviationValueText);
                    break;

                case MeterDesignType.Tachometer:
                    ApplyTachometerConfiguration(config);
                    ApplyTextSettings(config, TachometerModeText, TachometerValueText);
                    break;

                case MeterDesignType.Pressure:
                    ApplyPressureConfiguration(config);
                    ApplyTextSettings(config, PressureModeText, PressureValueText);
                    break;

                case MeterDesignType.Holographic:
                    ApplyHolographicConfiguration(config);
                    ApplyTextSettings(config, HolographicModeText, HolographicValueText);
                    break;

                case MeterDesignType.Neural:
                    ApplyNeuralConfiguration(config);
                    ApplyTextSettings(config, NeuralModeText, NeuralValueText);
                    break;

                case MeterDesignType.Tron:
                    ApplyTronConfiguration(config);
                    ApplyTextSettings(config, TronModeText, TronValueText);
                    break;

                case MeterDesignType.Hyperspeed:
                    ApplyHyperspeedConfiguration(config);
                    ApplyTextSettings(config, HyperspeedModeText, HyperspeedValueText);
                    break;

                case MeterDesignType.Mercury:
                    ApplyMercuryConfiguration(config);
                    ApplyTextSettings(config, MercuryModeText, MercuryValueText);
                    break;
            }

            // Common Needle Settings
            ApplyNeedleSettings(config);

            // Update mode label immediately so it shows on design switch
            // without waiting for the next PropertyChanged notification.
            UpdateModeLabel(MetricName ?? string.Empty);

            // Re-apply the unlicensed/no-metric visibility override.
            if (!IsMetricAvailable)
            {
                // This call happens only on the unavailable path. When the metric is available,
                // the method ends without resetting visibility, so the design keeps what
                // SwitchDesign and the steps above left.
                ApplyAvailabilityVisibility();
            }
        }
    }
}

/*
 * Declares the static definitions behind the meter control: nine dependency properties, six of
 * which send changes to per-property callbacks, and fixed drawing tables shared by every instance.
 * The tables supply a colour palette, a node-and-edge graph and a per-design needle factor. Two
 * small records bundle the visual elements that are handled together as one unit.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using ManyMeters.Models;

namespace ManyMeters.Controls
{
    public partial class MeterControl : UserControl
    {
        /// <summary>
        /// Defaults to null, so the callback first runs when a configuration is assigned; assigning
        /// the same instance again is no change and raises nothing.
        /// </summary>
        public static readonly DependencyProperty ConfigurationProperty =
            DependencyProperty.Register(nameof(Configuration), typeof(MeterConfiguration), typeof(MeterControl),
                new PropertyMetadata(null, OnConfigurationChanged));

        public static readonly DependencyProperty MetricNameProperty =
            DependencyProperty.Register(nameof(MetricName), typeof(string), typeof(MeterControl),
                new PropertyMetadata("", OnMetricNameChanged));

        public static readonly DependencyProperty CurrentValueProperty =
            DependencyProperty.Register(nameof(CurrentValue), typeof(double), typeof(MeterControl),
                new PropertyMetadata(0.0, OnCurrentValueChanged));

        public static readonly DependencyProperty ShowUnlicensedLabelProperty =
            DependencyProperty.Register(nameof(ShowUnlicensedLabel), typeof(bool), typeof(MeterControl),
                new PropertyMetadata(false, OnShowUnlicensedLabelChanged));

        public static readonly DependencyProperty IsMetricAvailableProperty =
            DependencyProperty.Register(nameof(IsMetricAvailable), typeof(bool), typeof(MeterControl),
                new PropertyMetadata(true, OnIsMetricAvailableChanged));

        public static readonly DependencyProperty RawValueProperty =
            DependencyProperty.Register(nameof(RawValue), typeof(double), typeof(MeterControl),
                new PropertyMetadata(0.0, OnRawValueChanged));

        /// <summary>
        /// This and the next two properties register no change callback, so setting only them runs
        /// none of this control's change handlers.
        /// </summary>
        public static readonly DependencyProperty RawValueUnitProperty =
            DependencyProperty.Register(nameof(RawValueUnit), typeof(string), typeof(MeterControl),
                new PropertyMetadata(""));

        public static readonly DependencyProperty ValueDisplayModeProperty =
            DependencyProperty.Register(nameof(ValueDisplayMode), typeof(ValueDisplayMode), typeof(MeterControl),
                new PropertyMetadata(ValueDisplayMode.SyncWithNeedle));

        public static readonly DependencyProperty NeedleMovementProperty =
            DependencyProperty.Register(nameof(NeedleMovement), typeof(NeedleMovement), typeof(MeterControl),
                new PropertyMetadata(NeedleMovement.Smooth));

        /// <summary>
        /// FromRgb fixes alpha at 255, so all seven colours are fully opaque.
        /// </summary>
        private static readonly Color[] RainbowColors = new[]
        {
            Color.FromRgb(231, 76, 60),
            Color.FromRgb(243, 156, 18),
            Color.FromRgb(241, 196, 15),
            Color.FromRgb(46, 204, 113),
            Color.FromRgb(26, 188, 156),
            Color.FromRgb(52, 152, 219),
            Color.FromRgb(155, 89, 182),
        };

        /// <summary>
        /// Fourteen points symmetric about (50, 50), all within 18–82 on both axes; entries 0–7
        /// form an outer ring and 8–13 an inner one, and NeuralEdges refers to them by index, so
        /// their order must stay as is.
        /// </summary>
        private static readonly (double X, double Y)[] NeuralNodePositions = new (double, double)[]
        {
            (50, 18), (28, 28), (72, 28), (18, 50), (82, 50), (28, 72), (72, 72), (50, 82),
            (50, 34), (36, 42), (64, 42), (36, 58), (64, 58), (50, 66),
        };

        /// <summary>
        /// Thirteen index pairs into NeuralNodePositions, each index within 0–13; for example { 0,
        /// 8 } joins (50, 18) to (50, 34). Every outer node 0–7 links to an inner node.
        /// </summary>
        private static readonly int[][] NeuralEdges = new int[][]
        {
            new[] { 0, 8 }, new[] { 1, 9 }, new[] { 2, 10 }, new[] { 3, 9 }, new[] { 4, 10 },
            new[] { 8, 13 }, new[] { 9, 12 }, new[] { 10, 11 }, new[] { 11, 13 }, new[] { 12, 13 },
            new[] { 5, 13 }, new[] { 6, 13 }, new[] { 13, 7 },
        };

        /// <summary>
        /// Has one entry for each of the 36 MeterDesignType members, with values from 0.0 (Modern)
        /// to 1.0, so a new design type needs an entry here too. The initializer assigns through
        /// the indexer, so a repeated key silently replaces the earlier value instead of throwing.
        /// </summary>
        private static readonly Dictionary<MeterDesignType, double> NeedleStrokeFactors = new()
        {
            [MeterDesignType.Classic] = 0.5,
            [MeterDesignType.Modern] = 0.0,
            [MeterDesignType.Vortex] = 0.5,
            [MeterDesignType.ClassicCustom] = 0.5,
            [MeterDesignType.Neon] = 0.5,
            [MeterDesignType.Gauge] = 1.0,
            [MeterDesignType.Sport] = 0.8,
            [MeterDesignType.Retro] = 0.5,
            [MeterDesignType.Luxury] = 0.5,
            [MeterDesignType.Eclipse] = 0.5,
            [MeterDesignType.Racing] = 1.0,
            [MeterDesignType.Carbon] = 1.0,
            [MeterDesignType.Stealth] = 0.5,
            [MeterDesignType.Plasma] = 0.5,
            [MeterDesignType.Titanium] = 1.0,
            [MeterDesignType.HUD] = 0.3,
            [MeterDesignType.Inferno] = 0.8,
            [MeterDesignType.Arctic] = 0.5,
            [MeterDesignType.Midnight] = 0.5,
            [MeterDesignType.Forge] = 1.0,
            [MeterDesignType.Phantom] = 0.3,
            [MeterDesignType.Quantum] = 0.3,
            [MeterDesignType.Origami] = 0.5,
            [MeterDesignType.Aurora] = 0.3,
            [MeterDesignType.Bioluminescent] = 0.3,
            [MeterDesignType.SolarFlare] = 0.5,
            [MeterDesignType.Rainbow] = 0.5,
            [MeterDesignType.VU] = 0.3,
            [MeterDesignType.Aviation] = 0.5,
            [MeterDesignType.Tachometer] = 1.0,
            [MeterDesignType.Pressure] = 0.5,
            [MeterDesignType.Holographic] = 0.3,
            [MeterDesignType.Neural] = 0.5,
            [MeterDesignType.Tron] = 0.5,
            [MeterDesignType.Hyperspeed] = 0.5,
            [MeterDesignType.Mercury] = 0.5,
        };

        /// <summary>
        /// As a record, its equality compares these transform and path references, not the geometry
        /// they draw.
        /// </summary>
        private record ExtraShadowSet(
            RotateTransform Rot3, RotateTransform Rot4,
            Path Path3, Path Path4
        );

        /// <summary>
        /// Keeps a design's root grid together with the needle and value text inside it.
        /// </summary>
        private record DesignVisualSet(
            Grid Root, Path Needle, TextBlock ValueText
        );
    }
}

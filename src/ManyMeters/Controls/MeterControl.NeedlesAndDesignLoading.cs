/*
 * Sets the needle shape, pivot shaft size and stacking order for each meter design, and keeps
 * design visuals out of the visual tree until they are needed. ApplyNeedleSettings parses the
 * needle path once, gives it to the active design's main and shadow paths, then calls
 * ApplyShaftSize, which in turn calls ApplyNeedleZIndex. ApplyAvailabilityVisibility swaps the
 * active needle and value text for a label when the metric is unavailable. The lazy-loading
 * methods share _detachedChildren: UnloadInitialNonVisibleDesigns detaches every design except
 * one, and EnsureDesignLoaded reattaches a design before it is shown.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using ManyMeters.Models;

namespace ManyMeters.Controls;

public partial class MeterControl : UserControl
{
    // ── Needle data ──

    private static void AssignNeedleGeometry(
        string needleData,
        System.Windows.Shapes.Path main, System.Windows.Shapes.Path shadow1, System.Windows.Shapes.Path shadow2,
        double strokeThickness = -1)
    {
        // The path markup is parsed before any path is touched, so markup that fails to parse
        // leaves all three paths as they were.
        Geometry geom = Geometry.Parse(needleData);
        main.Data = geom;
        shadow1.Data = geom;
        shadow2.Data = geom;
        // A negative value means keep the main path's existing stroke; the shadows never get a
        // stroke change here.
        if (strokeThickness >= 0) main.StrokeThickness = strokeThickness;
    }

    /// <summary>
    /// Built on first access and cached in _needlePaths, so each later lookup reuses the same
    /// tuples; a design missing from this table gets no needle geometry in ApplyNeedleSettings.
    /// </summary>
    private Dictionary<MeterDesignType, (System.Windows.Shapes.Path Main, System.Windows.Shapes.Path Shadow1, System.Windows.Shapes.Path Shadow2)> NeedlePaths =>
        _needlePaths ??= new()
        {
            [MeterDesignType.Classic] = (ClassicNeedleMain, ClassicNeedleShadow1, ClassicNeedleShadow2),
            [MeterDesignType.Modern] = (ModernNeedleMain, ModernNeedleShadow1, ModernNeedleShadow2),
            [MeterDesignType.Vortex] = (VortexNeedleMain, VortexNeedleShadow1, VortexNeedleShadow2),
            [MeterDesignType.ClassicCustom] = (ClassicCustomNeedleMain, ClassicCustomNeedleShadow1, ClassicCustomNeedleShadow2),
            [MeterDesignType.Neon] = (NeonNeedleMain, NeonNeedleShadow1, NeonNeedleShadow2),
            [MeterDesignType.Gauge] = (GaugeNeedleMain, GaugeNeedleShadow1, GaugeNeedleShadow2),
            [MeterDesignType.Sport] = (SportNeedleMain, SportNeedleShadow1, SportNeedleShadow2),
            [MeterDesignType.Retro] = (RetroNeedleMain, RetroNeedleShadow1, RetroNeedleShadow2),
            [MeterDesignType.Luxury] = (LuxuryNeedleMain, LuxuryNeedleShadow1, LuxuryNeedleShadow2),
            [MeterDesignType.Eclipse] = (EclipseNeedleMain, EclipseNeedleShadow1, EclipseNeedleShadow2),
            [MeterDesignType.Racing] = (RacingNeedleMain, RacingNeedleShadow1, RacingNeedleShadow2),
            [MeterDesignType.Carbon] = (CarbonNeedleMain, CarbonNeedleShadow1, CarbonNeedleShadow2),
            [MeterDesignType.Stealth] = (StealthNeedleMain, StealthNeedleShadow1, StealthNeedleShadow2),
            [MeterDesignType.Plasma] = (PlasmaNeedleMain, PlasmaNeedleShadow1, PlasmaNeedleShadow2),
            [MeterDesignType.Titanium] = (TitaniumNeedleMain, TitaniumNeedleShadow1, TitaniumNeedleShadow2),
            [MeterDesignType.HUD] = (HUDNeedleMain, HUDNeedleShadow1, HUDNeedleShadow2),
            [MeterDesignType.Inferno] = (InfernoNeedleMain, InfernoNeedleShadow1, InfernoNeedleShadow2),
            [MeterDesignType.Arctic] = (ArcticNeedleMain, ArcticNeedleShadow1, ArcticNeedleShadow2),
            [MeterDesignType.Midnight] = (MidnightNeedleMain, MidnightNeedleShadow1, MidnightNeedleShadow2),
            [MeterDesignType.Forge] = (ForgeNeedleMain, ForgeNeedleShadow1, ForgeNeedleShadow2),
            [MeterDesignType.Phantom] = (PhantomNeedleMain, PhantomNeedleShadow1, PhantomNeedleShadow2),
            [MeterDesignType.Quantum] = (QuantumNeedleMain, QuantumNeedleShadow1, QuantumNeedleShadow2),
            [MeterDesignType.Origami] = (OrigamiNeedleMain, OrigamiNeedleShadow1, OrigamiNeedleShadow2),
            [MeterDesignType.Aurora] = (AuroraNeedleMain, AuroraNeedleShadow1, AuroraNeedleShadow2),
            [MeterDesignType.Bioluminescent] = (BioluminescentNeedleMain, BioluminescentNeedleShadow1, BioluminescentNeedleShadow2),
            [MeterDesignType.SolarFlare] = (SolarFlareNeedleMain, SolarFlareNeedleShadow1, SolarFlareNeedleShadow2),
            [MeterDesignType.Rainbow] = (RainbowNeedleMain, RainbowNeedleShadow1, RainbowNeedleShadow2),
            [MeterDesignType.VU] = (VUNeedleMain, VUNeedleShadow1, VUNeedleShadow2),
            [MeterDesignType.Aviation] = (AviationNeedleMain, AviationNeedleShadow1, AviationNeedleShadow2),
            [MeterDesignType.Tachometer] = (TachometerNeedleMain, TachometerNeedleShadow1, TachometerNeedleShadow2),
            [MeterDesignType.Pressure] = (PressureNeedleMain, PressureNeedleShadow1, PressureNeedleShadow2),
            [MeterDesignType.Holographic] = (HolographicNeedleMain, HolographicNeedleShadow1, HolographicNeedleShadow2),
            [MeterDesignType.Neural] = (NeuralNeedleMain, NeuralNeedleShadow1, NeuralNeedleShadow2),
            [MeterDesignType.Tron] = (TronNeedleMain, TronNeedleShadow1, TronNeedleShadow2),
            [MeterDesignType.Hyperspeed] = (HyperspeedNeedleMain, HyperspeedNeedleShadow1, HyperspeedNeedleShadow2),
            [MeterDesignType.Mercury] = (MercuryNeedleMain, MercuryNeedleShadow1, MercuryNeedleShadow2),
        };

    private void ApplyNeedleSettings(MeterConfiguration config)
    {
        // The path data depends on needle type, thickness and design together, so a change to any
        // of them needs this method to run again.
        string data = GetNeedlePathData(config.NeedleType, config.NeedleThickness, config.DesignType);

        if (NeedlePaths.TryGetValue(config.DesignType, out var paths))
        {
            // A design with no entry in NeedleStrokeFactors falls back to 0, which the next line
            // turns into the -1 "leave stroke alone" value.
            double strokeFactor = NeedleStrokeFactors.TryGetValue(config.DesignType, out var factor) ? factor : 0;
            // For example, thickness 4 with factor 0.5 gives a stroke of 2; a factor of 0 or less
            // gives -1.
            double strokeThickness = strokeFactor > 0 ? config.NeedleThickness * strokeFactor : -1;
            AssignNeedleGeometry(data, paths.Main, paths.Shadow1, paths.Shadow2, strokeThickness);
        }

        // Runs even when the design has no needle paths, so shaft size and z-order still follow
        // the needle type.
        ApplyShaftSize(config);
    }

    private void ApplyShaftSize(MeterConfiguration config)
    {
        // Any of the four stick variants gets the larger shaft sizes below.
        bool isStick = config.NeedleType == NeedleType.Stick
            || config.NeedleType == NeedleType.StickOver
            || config.NeedleType == NeedleType.StickTaper
            || config.NeedleType == NeedleType.StickTaperOver;

        // Stick needles give a Classic outer ring of 12 and inner gradients of 10; every other
        // needle type gives 10 and 8.
        double classicOuterDiameter = isStick ? 12 : 10;
        double gradientDiameter = isStick ? 10 : 8;
        double modernDiameter = isStick ? 8 : 6;
        double vortexDiameter = isStick ? 10 : 8;

        ClassicShaftOuter.Width = classicOuterDiameter;
        ClassicShaftOuter.Height = classicOuterDiameter;

        // Inner ring gradients share the outer parent Canvas
        if (ClassicShaftOuter.Parent is Canvas classicCanvas)
        {
            // Every radial-gradient Ellipse in the same Canvas other than the outer ring is
            // treated as an inner ring and resized; other children keep their size.
            foreach (var child in classicCanvas.Children)
            {
                if (child is Ellipse ellipse && ellipse != ClassicShaftOuter && ellipse.Fill is RadialGradientBrush)
                {
                    ellipse.Width = gradientDiameter;
                    ellipse.Height = gradientDiameter;
                }
            }
        }

        // The shafts of all these designs are resized on every call, not just the active design's.
        ModernShaft.Width = modernDiameter;
        ModernShaft.Height = modernDiameter;

        VortexShaft.Width = vortexDiameter;
        VortexShaft.Height = vortexDiameter;

        double eclipseDiameter = isStick ? 9 : 7;
        EclipseShaft.Width = eclipseDiameter;
        EclipseShaft.Height = eclipseDiameter;

        // ClassicCustom shares the same outer diameter concept as Classic
        ClassicCustomShaftOuter.Width = classicOuterDiameter;
        ClassicCustomShaftOuter.Height = classicOuterDiameter;

        // Z-order is set after sizing, so every call path through ApplyNeedleSettings ends with
        // the stacking order updated.
        ApplyNeedleZIndex(config);
    }

    private void ApplyAvailabilityVisibility()
    {
        // When the metric is missing, the needle and value text are collapsed, so they take no
        // layout space, and the unavailable label is shown instead.
        bool available = IsMetricAvailable;
        Visibility gaugeVisibility = available ? Visibility.Visible : Visibility.Collapsed;
        UnavailableLabel.Visibility = available ? Visibility.Collapsed : Visibility.Visible;

        // Only the currently visible design is changed; other designs keep whatever visibility
        // they had.
        if (DesignVisuals.TryGetValue(_currentVisibleDesign, out var currentSet))
        {
            currentSet.Needle.Visibility = gaugeVisibility;
            currentSet.ValueText.Visibility = gaugeVisibility;
        }
    }

    private void ApplyNeedleZIndex(MeterConfiguration config)
    {
        // For NeedleType.StickOver / StickTaperOver, needle should be in front of the shaft
        // Shaft has Canvas.ZIndex=5, needle should have higher ZIndex (10)
        int needleZIndex = config.NeedleType == NeedleType.StickOver || config.NeedleType == NeedleType.StickTaperOver ? 10 : 0;
        // The shaft stays at 5, so a needle at 10 draws over it and a needle at 0 draws under it.
        int shaftZIndex = 5;

        // Set needle ZIndex on the active design's needle border
        if (DesignVisuals.TryGetValue(config.DesignType, out var activeSet))
        {
            // Only the active design's needle changes; other designs keep their previous z-index.
            Canvas.SetZIndex(activeSet.Needle, needleZIndex);
        }

        // Update shaft ZIndex for the active design's shaft element
        switch (config.DesignType)
        {
            // Only these four designs have a shaft element handled here; for any other design only
            // the needle z-index changes.
            case MeterDesignType.Classic:
                Canvas.SetZIndex(ClassicShaftOuter, shaftZIndex);
                break;
            case MeterDesignType.Modern:
                Canvas.SetZIndex(ModernShaft, shaftZIndex);
                break;
            case MeterDesignType.Vortex:
                Canvas.SetZIndex(VortexShaft, shaftZIndex);
                break;
            case MeterDesignType.ClassicCustom:
                Canvas.SetZIndex(ClassicCustomShaftOuter, shaftZIndex);
                break;
        }
    }

    // ══════════════════════════════════════════════
    //  LAZY DESIGN LOADING
    // ══════════════════════════════════════════════
    // On first render, only the active design keeps its visual tree.
    // All other design Grids are stripped of child visuals (shapes, gradients)
    // and re-populated on demand when switching to a new design.
    // The detached children are preserved in _detachedChildren for reattachment.

    private void UnloadInitialNonVisibleDesigns(MeterDesignType keepDesign)
    {
        // The flag is set before the loop, so later calls do nothing even if a new keepDesign is
        // passed.
        if (_initialUnloadDone) return;
        _initialUnloadDone = true;

        foreach (var kvp in DesignVisuals)
        {
            // The kept design stays attached; every other entry in DesignVisuals is detached.
            if (kvp.Key == keepDesign) continue;
            DetachDesignChildren(kvp.Key, kvp.Value.Root);
        }
    }

    private void DetachDesignChildren(MeterDesignType type, Grid root)
    {
        // Without this check a second detach would clear an already empty grid and overwrite the
        // saved children with an empty list, losing them.
        if (_detachedChildren.ContainsKey(type)) return;

        // The children are copied first because Clear removes them from the grid; the list keeps
        // their original order for reattachment.
        List<UIElement> children = new(root.Children.Count);
        foreach (UIElement child in root.Children)
        {
            children.Add(child);
        }
        // After Clear the elements are out of the visual tree but still held by the saved list.
        root.Children.Clear();
        _detachedChildren[type] = children;
    }

    private void EnsureDesignLoaded(MeterDesignType type)
    {
        // A design with no saved children is already loaded, so the call is a no-op.
        if (!_detachedChildren.TryGetValue(type, out var children)) return;
        // With no DesignVisuals entry there is no grid to restore into, so the saved children stay
        // in the dictionary.
        if (!DesignVisuals.TryGetValue(type, out var set)) return;

        foreach (UIElement child in children)
        {
            // Children go back in the order they were saved, which restores their original drawing
            // order.
            set.Root.Children.Add(child);
        }

        // Removing the entry lets DetachDesignChildren detach this design again later.
        _detachedChildren.Remove(type);
    }
}

/*
 * Builds the meter's whole visual tree in code: one root Grid holds a collapsed Grid per design
 * style, and two collapsed labels sit on top of them. Each design is filled through small helpers
 * with ellipses, canvases, text blocks, two shadow needles and a main needle. Every brush,
 * gradient stop, effect and rotate transform that needs recoloring or moving is stored in a field
 * as it is created. Colors, offsets, geometry, margins and most sizes are left at their defaults
 * here. Child order sets drawing order, since later children of a Grid or Canvas draw over earlier
 * ones.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Diagnostics;

namespace ManyMeters.Controls
{
    public partial class MeterControl : UserControl
    {
        /// <summary>
        /// Each design holds one group of fields. A group's Grid is toggled by Visibility, its
        /// canvases hold the scale and shadow needles, and two text blocks show mode and value.
        /// Ellipses that are stored are the ones whose size or brush is replaced later; the rest
        /// are anonymous and reachable only through their stop or brush fields.
        /// </summary>
        private Grid ClassicDesign;
        private Ellipse ClassicBackground, ClassicShaftOuter;
        private Canvas ClassicScaleCanvas, ClassicShadowCanvas1, ClassicShadowCanvas2;
        private TextBlock ClassicModeText, ClassicValueText;
        /// <summary>
        /// The two shadow paths sit in their own canvases beneath the main needle path. Shadow2 is
        /// added before Shadow1, so Shadow1 draws above it.
        /// </summary>
        private Path ClassicNeedleShadow1, ClassicNeedleShadow2, ClassicNeedleMain;
        /// <summary>
        /// These are three separate transforms, each pivoting at (50,50). Turning the main needle
        /// does not move its shadows, so all three angles must be set together.
        /// </summary>
        private RotateTransform ClassicNeedleRotationShadow1, ClassicNeedleRotationShadow2, ClassicNeedleRotation;
        /// <summary>
        /// The inside and outside stops color the background ellipse. The four needle stops color
        /// the main needle's linear fill in the order given.
        /// </summary>
        private GradientStop ClassicGradientInside, ClassicGradientOutside, ClassicNeedleGradient0, ClassicNeedleGradient1, ClassicNeedleGradient2, ClassicNeedleGradient3;
        /// <summary>
        /// The first three stops belong to ClassicShaftOuter's radial fill. Inner and shadow color
        /// an anonymous 8-unit hub ellipse drawn above it.
        /// </summary>
        private GradientStop ClassicShaftOuterHighlight, ClassicShaftOuterMid, ClassicShaftOuterEdge, ClassicShaftInner, ClassicShaftShadow;
        /// <summary>
        /// These stops make up the linear stroke of an anonymous full-size ellipse added last in
        /// the Classic design, so it draws over everything else in that design.
        /// </summary>
        private GradientStop ClassicBorderGradient1, ClassicBorderGradient2, ClassicBorderGradient3, ClassicBorderGradient4;

        /// <summary>
        /// Modern and Vortex create every brush as null. Their background, needle and shaft show
        /// nothing until a fill or stroke is assigned to the stored ellipses and paths.
        /// </summary>
        private Grid ModernDesign;
        private Ellipse ModernBackground, ModernShaft;
        private Canvas ModernScaleCanvas, ModernShadowCanvas1, ModernShadowCanvas2;
        private TextBlock ModernModeText, ModernValueText;
        private Path ModernNeedleShadow1, ModernNeedleShadow2, ModernNeedleMain;
        private RotateTransform ModernNeedleRotationShadow1, ModernNeedleRotationShadow2, ModernNeedleRotation;

        private Grid VortexDesign;
        private Ellipse VortexBackground, VortexShaft;
        private Canvas VortexScaleCanvas, VortexShadowCanvas1, VortexShadowCanvas2;
        private TextBlock VortexModeText, VortexValueText;
        private Path VortexNeedleShadow1, VortexNeedleShadow2, VortexNeedleMain;
        private RotateTransform VortexNeedleRotationShadow1, VortexNeedleRotationShadow2, VortexNeedleRotation;

        /// <summary>
        /// This is built like Classic except that ClassicCustomShaftOuter gets no brush. Only the
        /// hub and border of the shaft keep stop fields here.
        /// </summary>
        private Grid ClassicCustomDesign;
        private Ellipse ClassicCustomBackground, ClassicCustomShaftOuter;
        private Canvas ClassicCustomScaleCanvas, ClassicCustomShadowCanvas1, ClassicCustomShadowCanvas2;
        private TextBlock ClassicCustomModeText, ClassicCustomValueText;
        private Path ClassicCustomNeedleShadow1, ClassicCustomNeedleShadow2, ClassicCustomNeedleMain;
        private RotateTransform ClassicCustomNeedleRotationShadow1, ClassicCustomNeedleRotationShadow2, ClassicCustomNeedleRotation;
        private GradientStop ClassicCustomGradientInside, ClassicCustomGradientOutside, ClassicCustomNeedleGradient0, ClassicCustomNeedleGradient1, ClassicCustomNeedleGradient2, ClassicCustomNeedleGradient3;
        /// <summary>
        /// These are the stops of the 8-unit hub ellipse that sits above ClassicCustomShaftOuter.
        /// </summary>
        private GradientStop ClassicCustomShaftInner, ClassicCustomShaftShadow;
        private GradientStop ClassicCustomBorderGradient1, ClassicCustomBorderGradient2, ClassicCustomBorderGradient3, ClassicCustomBorderGradient4;

        /// <summary>
        /// The three grid ellipses are children of NeonGridCanvas. Inside a Canvas an auto-sized
        /// ellipse gets no size, so they stay invisible until Width and Height are set.
        /// </summary>
        private Grid NeonDesign;
        private Ellipse NeonBackground, NeonGrid1, NeonGrid2, NeonGrid3;
        /// <summary>
        /// Glow and border are the strokes of two anonymous full-size ellipses drawn above
        /// NeonBackground. The needle color and border are the main needle's fill and stroke.
        /// </summary>
        private SolidColorBrush NeonGlowOuter, NeonBorder, NeonNeedleColor, NeonNeedleBorder;
        private Canvas NeonGridCanvas, NeonScaleCanvas, NeonShadowCanvas1, NeonShadowCanvas2;
        private TextBlock NeonModeText, NeonValueText;
        private Path NeonNeedleShadow1, NeonNeedleShadow2, NeonNeedleMain;
        private RotateTransform NeonNeedleRotationShadow1, NeonNeedleRotationShadow2, NeonNeedleRotation;
        /// <summary>
        /// These are the radial fill of the 8-unit hub, added last so it covers the needle's pivot
        /// end.
        /// </summary>
        private GradientStop NeonShaftInner, NeonShaftOuter;

        /// <summary>
        /// Gauge has two anonymous full-size radial ellipses. GaugeInnerBg is added second and
        /// covers the outer gradient until it is made smaller or given a margin.
        /// </summary>
        private Grid GaugeDesign;
        private Canvas GaugeScaleCanvas, GaugeShadowCanvas1, GaugeShadowCanvas2;
        private TextBlock GaugeModeText, GaugeValueText;
        private Path GaugeNeedleShadow1, GaugeNeedleShadow2, GaugeNeedleMain;
        private RotateTransform GaugeNeedleRotationShadow1, GaugeNeedleRotationShadow2, GaugeNeedleRotation;
        /// <summary>
        /// Center, mid and edge color the first background ellipse. Inner1 and inner2 color the one
        /// drawn above it.
        /// </summary>
        private GradientStop GaugeGradientCenter, GaugeGradientMid, GaugeGradientEdge, GaugeInnerBg1, GaugeInnerBg2;
        private GradientStop GaugeNeedleGradient1, GaugeNeedleGradient2, GaugeNeedleGradient3, GaugeNeedleGradient4, GaugeShaftCenter, GaugeShaftEdge;
        private SolidColorBrush GaugeNeedleBorder;

        /// <summary>
        /// Sport draws the red-zone arc above the background and below its border and inner ring.
        /// The shaft has both a gradient fill and a solid stroke.
        /// </summary>
        private Grid SportDesign;
        private Ellipse SportBackground;
        /// <summary>
        /// This path is created with no fill and no stroke, so it draws nothing until both geometry
        /// and a brush are given.
        /// </summary>
        private Path SportRedZoneArc;
        private Canvas SportScaleCanvas, SportShadowCanvas1, SportShadowCanvas2;
        private TextBlock SportModeText, SportValueText;
        private Path SportNeedleShadow1, SportNeedleShadow2, SportNeedleMain;
        private RotateTransform SportNeedleRotationShadow1, SportNeedleRotationShadow2, SportNeedleRotation;
        /// <summary>
        /// Top and bottom form the border ellipse's linear stroke. The three needle stops fill the
        /// main needle, and center and edge fill the 8-unit shaft.
        /// </summary>
        private GradientStop SportBorderTop, SportBorderBottom, SportNeedleGradient1, SportNeedleGradient2, SportNeedleGradient3, SportShaftCenter, SportShaftEdge;
        private SolidColorBrush SportInnerRing, SportNeedleBorder, SportShaftBorder;

        /// <summary>
        /// Retro has no face fill and no shaft. It has two stroked ellipses, glow then border,
        /// under the scale and needles.
        /// </summary>
        private Grid RetroDesign;
        private SolidColorBrush RetroGlow, RetroBorder, RetroNeedleColor;
        private Canvas RetroScaleCanvas, RetroShadowCanvas1, RetroShadowCanvas2;
        private TextBlock RetroModeText, RetroValueText;
        private Path RetroNeedleShadow1, RetroNeedleShadow2, RetroNeedleMain;
        private RotateTransform RetroNeedleRotationShadow1, RetroNeedleRotationShadow2, RetroNeedleRotation;

        private Grid LuxuryDesign;
        private Canvas LuxuryScaleCanvas, LuxuryShadowCanvas1, LuxuryShadowCanvas2;
        private TextBlock LuxuryModeText, LuxuryValueText;
        private Path LuxuryNeedleShadow1, LuxuryNeedleShadow2, LuxuryNeedleMain;
        private RotateTransform LuxuryNeedleRotationShadow1, LuxuryNeedleRotationShadow2, LuxuryNeedleRotation;
        private GradientStop LuxuryGradientCenter, LuxuryGradientEdge, LuxuryNeedleGradient1, LuxuryNeedleGradient2, LuxuryNeedleGradient3;
        private SolidColorBrush LuxuryNeedleStroke;

        private Grid EclipseDesign;
        private Ellipse EclipseShaft;
        private Canvas EclipseScaleCanvas, EclipseShadowCanvas1, EclipseShadowCanvas2;
        private TextBlock EclipseModeText, EclipseValueText;
        private Path EclipseNeedleShadow1, EclipseNeedleShadow2, EclipseNeedleMain;
        private RotateTransform EclipseNeedleRotationShadow1, EclipseNeedleRotationShadow2, EclipseNeedleRotation;
        private GradientStop EclipseGradientCenter, EclipseGradientEdge, EclipseCorona1, EclipseCorona2, EclipseCorona3, EclipseCorona4;
        private GradientStop EclipseNeedleGradient1, EclipseNeedleGradient2, EclipseNeedleGradient3;
        private SolidColorBrush EclipseNeedleStroke;

        private Grid RacingDesign;
        private SolidColorBrush RacingInnerRing;
        private Canvas RacingScaleCanvas, RacingShadowCanvas1, RacingShadowCanvas2;
        private TextBlock RacingModeText, RacingValueText;
        private Path RacingNeedleShadow1, RacingNeedleShadow2, RacingNeedleMain;
        private RotateTransform RacingNeedleRotationShadow1, RacingNeedleRotationShadow2, RacingNeedleRotation;
        private GradientStop RacingNeedleGradient1, RacingNeedleGradient2, RacingNeedleGradient3;

        private Grid CarbonDesign;
        private Canvas CarbonScaleCanvas, CarbonShadowCanvas1, CarbonShadowCanvas2;
        private TextBlock CarbonModeText, CarbonValueText;
        private Path CarbonNeedleShadow1, CarbonNeedleShadow2, CarbonNeedleMain;
        private RotateTransform CarbonNeedleRotationShadow1, CarbonNeedleRotationShadow2, CarbonNeedleRotation;
        /// <summary>
        /// The value gradient stops color CarbonValueText itself. Its Foreground is replaced with a
        /// two-stop linear brush right after the text block is created.
        /// </summary>
        private GradientStop CarbonBorderTop, CarbonBorderBottom, CarbonValueGradient1, CarbonValueGradient2;
        private GradientStop CarbonNeedleGradient1, CarbonNeedleGradient2, CarbonNeedleGradient3, CarbonNeedleGradient4;

        private Grid StealthDesign;
        private Ellipse StealthShaft;
        private Canvas StealthScaleCanvas, StealthShadowCanvas1, StealthShadowCanvas2;
        private TextBlock StealthModeText, StealthValueText;
        private Path StealthNeedleShadow1, StealthNeedleShadow2, StealthNeedleMain;
        private RotateTransform StealthNeedleRotationShadow1, StealthNeedleRotationShadow2, StealthNeedleRotation;
        private GradientStop StealthGradientCenter, StealthGradientEdge;
        private SolidColorBrush StealthNeedleColor;

        private Grid PlasmaDesign;
        private SolidColorBrush PlasmaGlowOuter, PlasmaNeedleColor, PlasmaNeedleBorder;
        private Canvas PlasmaScaleCanvas, PlasmaShadowCanvas1, PlasmaShadowCanvas2;
        private TextBlock PlasmaModeText, PlasmaValueText;
        private Path PlasmaNeedleShadow1, PlasmaNeedleShadow2, PlasmaNeedleMain;
        private RotateTransform PlasmaNeedleRotationShadow1, PlasmaNeedleRotationShadow2, PlasmaNeedleRotation;
        private GradientStop PlasmaBorder1, PlasmaBorder2, PlasmaShaftInner, PlasmaShaftOuter;

        private Grid TitaniumDesign;
        private Canvas TitaniumScaleCanvas, TitaniumShadowCanvas1, TitaniumShadowCanvas2;
        private TextBlock TitaniumModeText, TitaniumValueText;
        private Path TitaniumNeedleShadow1, TitaniumNeedleShadow2, TitaniumNeedleMain;
        private RotateTransform TitaniumNeedleRotationShadow1, TitaniumNeedleRotationShadow2, TitaniumNeedleRotation;
        private GradientStop TitaniumGradientCenter, TitaniumGradientMid, TitaniumGradientEdge;
        private GradientStop TitaniumNeedleGradient1, TitaniumNeedleGradient2, TitaniumNeedleGradient3, TitaniumNeedleGradient4;
        private SolidColorBrush TitaniumNeedleStroke;

        private Grid HUDDesign;
        private SolidColorBrush HUDGlowOuter, HUDBorder, HUDNeedleColor;
        /// <summary>
        /// These four lines and the ring are added straight to HUDDesign before the scale canvas,
        /// so they draw beneath the scale and needles.
        /// </summary>
        private Line HUDCross1, HUDCross2, HUDCross3, HUDCross4;
        private Ellipse HUDRing1;
        private Canvas HUDScaleCanvas, HUDShadowCanvas1, HUDShadowCanvas2;
        private TextBlock HUDModeText, HUDValueText;
        private Path HUDNeedleShadow1, HUDNeedleShadow2, HUDNeedleMain;
        private RotateTransform HUDNeedleRotationShadow1, HUDNeedleRotationShadow2, HUDNeedleRotation;

        private Grid InfernoDesign;
        private Canvas InfernoScaleCanvas, InfernoShadowCanvas1, InfernoShadowCanvas2;
        private TextBlock InfernoModeText, InfernoValueText;
        private Path InfernoNeedleShadow1, InfernoNeedleShadow2, InfernoNeedleMain;
        private RotateTransform InfernoNeedleRotationShadow1, InfernoNeedleRotationShadow2, InfernoNeedleRotation;
        private GradientStop InfernoNeedleGradient1, InfernoNeedleGradient2, InfernoNeedleGradient3;

        private Grid ArcticDesign;
        private Canvas ArcticScaleCanvas, ArcticShadowCanvas1, ArcticShadowCanvas2;
        private TextBlock ArcticModeText, ArcticValueText;
        private Path ArcticNeedleShadow1, ArcticNeedleShadow2, ArcticNeedleMain;
        private RotateTransform ArcticNeedleRotationShadow1, ArcticNeedleRotationShadow2, ArcticNeedleRotation;
        private GradientStop ArcticGradientCenter, ArcticGradientEdge, ArcticNeedleGradient1, ArcticNeedleGradient2, ArcticNeedleGradient3;
        private SolidColorBrush ArcticNeedleStroke;

        private Grid MidnightDesign;
        private Canvas MidnightScaleCanvas, MidnightShadowCanvas1, MidnightShadowCanvas2;
        private TextBlock MidnightModeText, MidnightValueText;
        private Path MidnightNeedleShadow1, MidnightNeedleShadow2, MidnightNeedleMain;
        private RotateTransform MidnightNeedleRotationShadow1, MidnightNeedleRotationShadow2, MidnightNeedleRotation;
        private GradientStop MidnightGradientCenter, MidnightGradientEdge;
        private SolidColorBrush MidnightNeedleColor;

        private Grid ForgeDesign;
        private Canvas ForgeScaleCanvas, ForgeShadowCanvas1, ForgeShadowCanvas2;
        private TextBlock ForgeModeText, ForgeValueText;
        private Path ForgeNeedleShadow1, ForgeNeedleShadow2, ForgeNeedleMain;
        private RotateTransform ForgeNeedleRotationShadow1, ForgeNeedleRotationShadow2, ForgeNeedleRotation;
        private GradientStop ForgeNeedleGradient1, ForgeNeedleGradient2, ForgeNeedleGradient3;

        private Grid PhantomDesign;
        private SolidColorBrush PhantomGlowOuter, PhantomBorder, PhantomNeedleColor, PhantomNeedleBorderBrush;
        private Canvas PhantomScaleCanvas, PhantomShadowCanvas1, PhantomShadowCanvas2;
        private TextBlock PhantomModeText, PhantomValueText;
        private Path PhantomNeedleShadow1, PhantomNeedleShadow2, PhantomNeedleMain;
        private RotateTransform PhantomNeedleRotationShadow1, PhantomNeedleRotationShadow2, PhantomNeedleRotation;
        private GradientStop PhantomGradientCenter, PhantomGradientEdge, PhantomShaftInner, PhantomShaftOuter;

        private Grid QuantumDesign;
        /// <summary>
        /// The lattice canvas lies between the background and the two rings. The scale canvas sits
        /// above the rings.
        /// </summary>
        private Canvas QuantumLatticeCanvas, QuantumScaleCanvas, QuantumShadowCanvas1, QuantumShadowCanvas2;
        private SolidColorBrush QuantumOuterRingStroke, QuantumInnerRingStroke, QuantumShaftFill, QuantumShaftStroke, QuantumShaftCore;
        /// <summary>
        /// This effect is attached to the outer-ring ellipse through the AddEllipse return value.
        /// Keeping it in a field lets its properties change without searching the tree.
        /// </summary>
        private DropShadowEffect QuantumOuterRingGlow;
        /// <summary>
        /// The progress arc has a null fill and a three-stop linear stroke. It is added after the
        /// scale canvas, so it draws over the ticks.
        /// </summary>
        private Path QuantumProgressArc;
        private TextBlock QuantumModeText, QuantumValueText;
        private Path QuantumNeedleShadow1, QuantumNeedleShadow2, QuantumNeedleMain;
        private RotateTransform QuantumNeedleRotationShadow1, QuantumNeedleRotationShadow2, QuantumNeedleRotation;
        private GradientStop QuantumGradientCenter, QuantumGradientMid, QuantumGradientEdge;
        private GradientStop QuantumProgressArcGradient1, QuantumProgressArcGradient2, QuantumProgressArcGradient3;
        private GradientStop QuantumNeedleGradient1, QuantumNeedleGradient2, QuantumNeedleGradient3;

        private Grid OrigamiDesign;
        private Canvas OrigamiFacetsCanvas, OrigamiScaleCanvas, OrigamiShadowCanvas1, OrigamiShadowCanvas2;
        private SolidColorBrush OrigamiBorderOuter, OrigamiBorderInner, OrigamiProgressArcBgStroke, OrigamiProgressArcStroke, OrigamiNeedleStroke;
        private SolidColorBrush OrigamiShaftFill, OrigamiShaftStroke, OrigamiShaftCore;
        /// <summary>
        /// The background track is added before the progress arc, so the arc draws over the track
        /// wherever the two overlap.
        /// </summary>
        private Path OrigamiProgressArcBg, OrigamiProgressArc;
        private TextBlock OrigamiModeText, OrigamiValueText;
        private Path OrigamiNeedleShadow1, OrigamiNeedleShadow2, OrigamiNeedleMain;
        private RotateTransform OrigamiNeedleRotationShadow1, OrigamiNeedleRotationShadow2, OrigamiNeedleRotation;
        private GradientStop OrigamiGradientCenter, OrigamiGradientEdge, OrigamiNeedleGradient1, OrigamiNeedleGradient2, OrigamiNeedleGradient3;

        private Grid AuroraDesign;
        private Canvas AuroraSceneCanvas, AuroraScaleCanvas, AuroraShadowCanvas1, AuroraShadowCanvas2;
        /// <summary>
        /// Both bands live in AuroraSceneCanvas and are filled rather than stroked. Band2's brush
        /// is built from a single stop, AuroraBand2Color.
        /// </summary>
        private Path AuroraBand1, AuroraBand2, AuroraProgressArc;
        private SolidColorBrush AuroraBorder, AuroraProgressArcStroke, AuroraShaftFill, AuroraShaftCore;
        private TextBlock AuroraModeText, AuroraValueText;
        private Path AuroraNeedleShadow1, AuroraNeedleShadow2, AuroraNeedleMain;
        private RotateTransform AuroraNeedleRotationShadow1, AuroraNeedleRotationShadow2, AuroraNeedleRotation;
        /// <summary>
        /// Band1Color1 and Band1Color2 feed Band1's linear fill. Center, mid and edge color the
        /// full-size background.
        /// </summary>
        private GradientStop AuroraGradientCenter, AuroraGradientMid, AuroraGradientEdge, AuroraBand1Color1, AuroraBand1Color2, AuroraBand2Color;
        private GradientStop AuroraNeedleGradient1, AuroraNeedleGradient2, AuroraNeedleGradient3;

        private Grid BioluminescentDesign;
        private Canvas BioFilamentCanvas, BioluminescentScaleCanvas, BioluminescentShadowCanvas1, BioluminescentShadowCanvas2;
        private SolidColorBrush BioOuterRing, BioluminescentProgressArcBgStroke, BioluminescentProgressArcStroke, BioShaftFill, BioShaftStroke, BioShaftCore;
        private Path BioluminescentProgressArcBg, BioluminescentProgressArc;
        private TextBlock BioluminescentModeText, BioluminescentValueText;
        private Path BioluminescentNeedleShadow1, BioluminescentNeedleShadow2, BioluminescentNeedleMain;
        private RotateTransform BioluminescentNeedleRotationShadow1, BioluminescentNeedleRotationShadow2, BioluminescentNeedleRotation;
        private GradientStop BioGradientCenter, BioGradientMid, BioGradientEdge, BioCoreCenter, BioCoreMid;
        private GradientStop BioNeedleGradient1, BioNeedleGradient2, BioNeedleGradient3;

        private Grid SolarFlareDesign;
        private Canvas SolarFlareCanvas, SolarFlareScaleCanvas, SolarFlareShadowCanvas1, SolarFlareShadowCanvas2;
        private SolidColorBrush SolarOuterRing, SolarFlareProgressArcStroke, SolarShaftFill, SolarShaftStroke, SolarShaftCore;
        private Path SolarFlareProgressArc;
        private TextBlock SolarFlareModeText, SolarFlareValueText;
        private Path SolarFlareNeedleShadow1, SolarFlareNeedleShadow2, SolarFlareNeedleMain;
        private RotateTransform SolarFlareNeedleRotationShadow1, SolarFlareNeedleRotationShadow2, SolarFlareNeedleRotation;
        private GradientStop SolarGradientCenter, SolarGradientMid, SolarGradientEdge, SolarCoreInner, SolarCoreMid, SolarCoreOuter, SolarCoreEdge;
        private GradientStop SolarNeedleGradient1, SolarNeedleGradient2, SolarNeedleGradient3;

        private Grid RainbowDesign;
        private SolidColorBrush RainbowBorder, RainbowShaftFill, RainbowShaftStroke;
        private Canvas RainbowArcCanvas, RainbowScaleCanvas, RainbowShadowCanvas1, RainbowShadowCanvas2;
        /// <summary>
        /// Seven segment paths are created inside RainbowArcCanvas with no brushes. Each needs its
        /// own geometry and fill or stroke before it appears.
        /// </summary>
        private Path RainbowSeg0, RainbowSeg1, RainbowSeg2, RainbowSeg3, RainbowSeg4, RainbowSeg5, RainbowSeg6;
        private TextBlock RainbowModeText, RainbowValueText;
        private Path RainbowNeedleShadow1, RainbowNeedleShadow2, RainbowNeedleMain;
        private RotateTransform RainbowNeedleRotationShadow1, RainbowNeedleRotationShadow2, RainbowNeedleRotation;
        private GradientStop RainbowGradientCenter, RainbowGradientEdge, RainbowNeedleGradient1, RainbowNeedleGradient2;

        private Grid VUDesign;
        private Canvas VUScaleCanvas, VUShadowCanvas1, VUShadowCanvas2;
        /// <summary>
        /// Brand and units are two extra text blocks added before the mode and value texts. Like
        /// every AddText result, they start centered on top of each other.
        /// </summary>
        private TextBlock VUDecorBrand, VUDecorUnits, VUModeText, VUValueText;
        private Path VUNeedleShadow1, VUNeedleShadow2, VUNeedleMain;
        private RotateTransform VUNeedleRotationShadow1, VUNeedleRotationShadow2, VUNeedleRotation;
        /// <summary>
        /// Bezel stops fill the first ellipse with a linear gradient and face stops fill the second
        /// with a radial one. Both stretch to the same cell here, so the face covers the bezel
        /// until it is sized or offset.
        /// </summary>
        private GradientStop VUBezelTop, VUBezelMid, VUBezelBottom, VUFaceCenter, VUFaceMid, VUFaceEdge;
        private SolidColorBrush VUNeedleColor, VUNeedleStroke, VUShaftFill;

        private Grid AviationDesign;
        /// <summary>
        /// Pitch, zone and scale canvases are stacked in that order above the face, so scale marks
        /// draw over zone and pitch drawings.
        /// </summary>
        private Canvas AviationPitchCanvas, AviationZoneCanvas, AviationScaleCanvas, AviationShadowCanvas1, AviationShadowCanvas2;
        private TextBlock AviationModeText, AviationValueText;
        private Path AviationNeedleShadow1, AviationNeedleShadow2, AviationNeedleMain;
        private RotateTransform AviationNeedleRotationShadow1, AviationNeedleRotationShadow2, AviationNeedleRotation;
        /// <summary>
        /// All four sky and ground stops belong to one linear fill. The split between sky and
        /// ground depends on the offsets given to these stops.
        /// </summary>
        private GradientStop AviationBezelTop, AviationBezelBottom, AviationSkyTop, AviationSkyBottom, AviationGroundTop, AviationGroundBottom;
        private SolidColorBrush AviationNeedleColor, AviationShaftFill;

        private Grid TachometerDesign;
        private Canvas TachometerScaleCanvas, TachometerShadowCanvas1, TachometerShadowCanvas2;
        private TextBlock TachometerModeText, TachometerValueText;
        private Path TachometerNeedleShadow1, TachometerNeedleShadow2, TachometerNeedleMain;
        private RotateTransform TachometerNeedleRotationShadow1, TachometerNeedleRotationShadow2, TachometerNeedleRotation;
        private GradientStop TachoBezelTop, TachoBezelMid, TachoBezelBottom, TachoFaceCenter, TachoFaceMid, TachoFaceEdge;
        private GradientStop TachoNeedleGradient1, TachoNeedleGradient2, TachoNeedleGradient3;
        private SolidColorBrush TachoShaftFill, TachoShaftStroke;

        private Grid PressureDesign;
        private Canvas PressureScaleCanvas, PressureShadowCanvas1, PressureShadowCanvas2;
        private TextBlock PressureModeText, PressureValueText;
        private Path PressureNeedleShadow1, PressureNeedleShadow2, PressureNeedleMain;
        private RotateTransform PressureNeedleRotationShadow1, PressureNeedleRotationShadow2, PressureNeedleRotation;
        private GradientStop PressureBezelInner, PressureBezelMid, PressureBezelOuter, PressureFaceCenter, PressureFaceMid, PressureFaceEdge;
        private SolidColorBrush PressureNeedleColor, PressureNeedleStroke, PressureShaftFill, PressureShaftStroke;

        private Grid HolographicDesign;
        private Canvas HoloHexCanvas, HolographicScaleCanvas, HolographicShadowCanvas1, HolographicShadowCanvas2;
        private Path HolographicProgressArc;
        private SolidColorBrush HolographicProgressArcStroke, HoloShaftFill, HoloShaftStroke;
        private TextBlock HolographicModeText, HolographicValueText;
        private Path HolographicNeedleShadow1, HolographicNeedleShadow2, HolographicNeedleMain;
        private RotateTransform HolographicNeedleRotationShadow1, HolographicNeedleRotationShadow2, HolographicNeedleRotation;
        private GradientStop HoloGradientCenter, HoloGradientEdge, HoloNeedleGradient1, HoloNeedleGradient2;

        private Grid NeuralDesign;
        private Canvas NeuralNodesCanvas, NeuralScaleCanvas, NeuralShadowCanvas1, NeuralShadowCanvas2;
        private Path NeuralProgressArc;
        private SolidColorBrush NeuralShaftFill, NeuralShaftStroke;
        private TextBlock NeuralModeText, NeuralValueText;
        private Path NeuralNeedleShadow1, NeuralNeedleShadow2, NeuralNeedleMain;
        private RotateTransform NeuralNeedleRotationShadow1, NeuralNeedleRotationShadow2, NeuralNeedleRotation;
        private GradientStop NeuralGradientCenter, NeuralGradientEdge, NeuralProgressArcGradient1, NeuralProgressArcGradient2, NeuralNeedleGradient1, NeuralNeedleGradient2;

        private Grid TronDesign;
        private Canvas TronGridCanvas, TronScaleCanvas, TronCornersCanvas, TronShadowCanvas1, TronShadowCanvas2;
        private SolidColorBrush TronOuterStroke, TronInnerStroke, TronProgressArcBgStroke, TronShaftFill, TronShaftStroke;
        private Path TronProgressArcBg, TronProgressArc;
        private TextBlock TronModeText, TronValueText;
        private Path TronNeedleShadow1, TronNeedleShadow2, TronNeedleMain;
        private RotateTransform TronNeedleRotationShadow1, TronNeedleRotationShadow2, TronNeedleRotation;
        private GradientStop TronGradientTop, TronGradientBottom, TronProgressArcGradient1, TronProgressArcGradient2, TronNeedleGradient1, TronNeedleGradient2;

        private Grid HyperspeedDesign;
        private Canvas HyperRingsCanvas, HyperStreaksCanvas, HyperspeedScaleCanvas, HyperspeedShadowCanvas1, HyperspeedShadowCanvas2;
        private SolidColorBrush HyperOuterRing, HyperspeedProgressArcStroke, HyperShaftFill, HyperShaftStroke;
        private Path HyperspeedProgressArc;
        private TextBlock HyperspeedModeText, HyperspeedValueText;
        private Path HyperspeedNeedleShadow1, HyperspeedNeedleShadow2, HyperspeedNeedleMain;
        private RotateTransform HyperspeedNeedleRotationShadow1, HyperspeedNeedleRotationShadow2, HyperspeedNeedleRotation;
        private GradientStop HyperGradientCenter, HyperGradientMid, HyperGradientEdge, HyperNeedleGradient1, HyperNeedleGradient2, HyperNeedleGradient3;

        private Grid MercuryDesign;
        private Canvas MercuryArcCanvas, MercuryScaleCanvas, MercuryShadowCanvas1, MercuryShadowCanvas2;
        /// <summary>
        /// The background track, the arc and the shine are all children of MercuryArcCanvas in that
        /// order. The shine path has no brushes until one is assigned.
        /// </summary>
        private Path MercuryProgressArcBg, MercuryProgressArc, MercuryProgressArcShine;
        private SolidColorBrush MercuryProgressArcBgStroke, MercuryShaftCore;
        private TextBlock MercuryModeText, MercuryValueText;
        private Path MercuryNeedleShadow1, MercuryNeedleShadow2, MercuryNeedleMain;
        private RotateTransform MercuryNeedleRotationShadow1, MercuryNeedleRotationShadow2, MercuryNeedleRotation;
        private GradientStop MercuryBezelInner, MercuryBezelMid, MercuryBezelOuter, MercuryBezelEdge, MercuryFaceCenter, MercuryFaceEdge;
        private GradientStop MercuryProgressArcGradient1, MercuryProgressArcGradient2, MercuryProgressArcGradient3;
        private GradientStop MercuryNeedleGradient1, MercuryNeedleGradient2, MercuryNeedleGradient3;
        private GradientStop MercuryShaftHighlight, MercuryShaftMid, MercuryShaftShadow;

        /// <summary>
        /// These two labels are added to the root after every design, so when shown they draw over
        /// whichever design is visible.
        /// </summary>
        private TextBlock UnavailableLabel, UnlicensedLabel;

        /// <summary>
        /// Builds all designs in one pass, each following the same layer order. Background fills
        /// come first, then decor canvases and rings, the scale canvas, optional progress arcs, the
        /// mode and value texts, and Shadow2 then Shadow1. The main needle comes after those, and
        /// the shaft ellipses last. Each stop is assigned to its field inside the argument list
        /// before Radial or Linear receives it. The two labels get their text through
        /// SetResourceReference, so they follow changes to the LabelUnavailable and LabelUnlicensed
        /// resources. Content is assigned only after the whole tree exists.
        /// </summary>
        private void InitializeComponent()
        {
            var root = new Grid();

            ClassicDesign = AddDesign(root);
            ClassicBackground = AddEllipse(ClassicDesign, Radial(ClassicGradientInside = new GradientStop(), ClassicGradientOutside = new GradientStop()));
            ClassicScaleCanvas = AddCanvas(ClassicDesign);
            ClassicModeText = AddText(ClassicDesign);
            ClassicValueText = AddText(ClassicDesign);
            ClassicShadowCanvas2 = AddShadowNeedle(ClassicDesign, out ClassicNeedleShadow2, out ClassicNeedleRotationShadow2);
            ClassicShadowCanvas1 = AddShadowNeedle(ClassicDesign, out ClassicNeedleShadow1, out ClassicNeedleRotationShadow1);
            ClassicNeedleMain = AddNeedle(ClassicDesign, Linear(ClassicNeedleGradient0 = new GradientStop(), ClassicNeedleGradient1 = new GradientStop(), ClassicNeedleGradient2 = new GradientStop(), ClassicNeedleGradient3 = new GradientStop()), null, out ClassicNeedleRotation);
            ClassicShaftOuter = AddEllipse(ClassicDesign, Radial(ClassicShaftOuterHighlight = new GradientStop(), ClassicShaftOuterMid = new GradientStop(), ClassicShaftOuterEdge = new GradientStop()));
            AddEllipse(ClassicDesign, Radial(ClassicShaftInner = new GradientStop(), ClassicShaftShadow = new GradientStop()), size: 8);
            AddEllipse(ClassicDesign, null, Linear(ClassicBorderGradient1 = new GradientStop(), ClassicBorderGradient2 = new GradientStop(), ClassicBorderGradient3 = new GradientStop(), ClassicBorderGradient4 = new GradientStop()));

            ModernDesign = AddDesign(root);
            ModernBackground = AddEllipse(ModernDesign, null);
            ModernScaleCanvas = AddCanvas(ModernDesign);
            ModernModeText = AddText(ModernDesign);
            ModernValueText = AddText(ModernDesign);
            ModernShadowCanvas2 = AddShadowNeedle(ModernDesign, out ModernNeedleShadow2, out ModernNeedleRotationShadow2);
            ModernShadowCanvas1 = AddShadowNeedle(ModernDesign, out ModernNeedleShadow1, out ModernNeedleRotationShadow1);
            ModernNeedleMain = AddNeedle(ModernDesign, null, null, out ModernNeedleRotation);
            ModernShaft = AddEllipse(ModernDesign, null);

            VortexDesign = AddDesign(root);
            VortexBackground = AddEllipse(VortexDesign, null);
            VortexScaleCanvas = AddCanvas(VortexDesign);
            VortexModeText = AddText(VortexDesign);
            VortexValueText = AddText(VortexDesign);
            VortexShadowCanvas2 = AddShadowNeedle(VortexDesign, out VortexNeedleShadow2, out VortexNeedleRotationShadow2);
            VortexShadowCanvas1 = AddShadowNeedle(VortexDesign, out VortexNeedleShadow1, out VortexNeedleRotationShadow1);
            VortexNeedleMain = AddNeedle(VortexDesign, null, null, out VortexNeedleRotation);
            VortexShaft = AddEllipse(VortexDesign, null);

            ClassicCustomDesign = AddDesign(root);
            ClassicCustomBackground = AddEllipse(ClassicCustomDesign, Radial(ClassicCustomGradientInside = new GradientStop(), ClassicCustomGradientOutside = new GradientStop()));
            ClassicCustomScaleCanvas = AddCanvas(ClassicCustomDesign);
            ClassicCustomModeText = AddText(ClassicCustomDesign);
            ClassicCustomValueText = AddText(ClassicCustomDesign);
            ClassicCustomShadowCanvas2 = AddShadowNeedle(ClassicCustomDesign, out ClassicCustomNeedleShadow2, out ClassicCustomNeedleRotationShadow2);
            ClassicCustomShadowCanvas1 = AddShadowNeedle(ClassicCustomDesign, out ClassicCustomNeedleShadow1, out ClassicCustomNeedleRotationShadow1);
            ClassicCustomNeedleMain = AddNeedle(ClassicCustomDesign, Linear(ClassicCustomNeedleGradient0 = new GradientStop(), ClassicCustomNeedleGradient1 = new GradientStop(), ClassicCustomNeedleGradient2 = new GradientStop(), ClassicCustomNeedleGradient3 = new GradientStop()), null, out ClassicCustomNeedleRotation);
            ClassicCustomShaftOuter = AddEllipse(ClassicCustomDesign, null);
            AddEllipse(ClassicCustomDesign, Radial(ClassicCustomShaftInner = new GradientStop(), ClassicCustomShaftShadow = new GradientStop()), size: 8);
            AddEllipse(ClassicCustomDesign, null, Linear(ClassicCustomBorderGradient1 = new GradientStop(), ClassicCustomBorderGradient2 = new GradientStop(), ClassicCustomBorderGradient3 = new GradientStop(), ClassicCustomBorderGradient4 = new GradientStop()));

            NeonDesign = AddDesign(root);
            NeonBackground = AddEllipse(NeonDesign, null);
            AddEllipse(NeonDesign, null, NeonGlowOuter = new SolidColorBrush());
            AddEllipse(NeonDesign, null, NeonBorder = new SolidColorBrush());
            NeonGridCanvas = AddCanvas(NeonDesign);
            NeonGrid1 = AddEllipse(NeonGridCanvas, null);
            NeonGrid2 = AddEllipse(NeonGridCanvas, null);
            NeonGrid3 = AddEllipse(NeonGridCanvas, null);
            NeonScaleCanvas = AddCanvas(NeonDesign);
            NeonModeText = AddText(NeonDesign);
            NeonValueText = AddText(NeonDesign);
            NeonShadowCanvas2 = AddShadowNeedle(NeonDesign, out NeonNeedleShadow2, out NeonNeedleRotationShadow2);
            NeonShadowCanvas1 = AddShadowNeedle(NeonDesign, out NeonNeedleShadow1, out NeonNeedleRotationShadow1);
            NeonNeedleMain = AddNeedle(NeonDesign, NeonNeedleColor = new SolidColorBrush(), NeonNeedleBorder = new SolidColorBrush(), out NeonNeedleRotation);
            AddEllipse(NeonDesign, Radial(NeonShaftInner = new GradientStop(), NeonShaftOuter = new GradientStop()), size: 8);

            GaugeDesign = AddDesign(root);
            AddEllipse(GaugeDesign, Radial(GaugeGradientCenter = new GradientStop(), GaugeGradientMid = new GradientStop(), GaugeGradientEdge = new GradientStop()));
            AddEllipse(GaugeDesign, Radial(GaugeInnerBg1 = new GradientStop(), GaugeInnerBg2 = new GradientStop()));
            GaugeScaleCanvas = AddCanvas(GaugeDesign);
            GaugeModeText = AddText(GaugeDesign);
            GaugeValueText = AddText(GaugeDesign);
            GaugeShadowCanvas2 = AddShadowNeedle(GaugeDesign, out GaugeNeedleShadow2, out GaugeNeedleRotationShadow2);
            GaugeShadowCanvas1 = AddShadowNeedle(GaugeDesign, out GaugeNeedleShadow1, out GaugeNeedleRotationShadow1);
            GaugeNeedleMain = AddNeedle(GaugeDesign, Linear(GaugeNeedleGradient1 = new GradientStop(), GaugeNeedleGradient2 = new GradientStop(), GaugeNeedleGradient3 = new GradientStop(), GaugeNeedleGradient4 = new GradientStop()), GaugeNeedleBorder = new SolidColorBrush(), out GaugeNeedleRotation);
            AddEllipse(GaugeDesign, Radial(GaugeShaftCenter = new GradientStop(), GaugeShaftEdge = new GradientStop()), size: 8);

            SportDesign = AddDesign(root);
            SportBackground = AddEllipse(SportDesign, null);
            SportRedZoneArc = AddPath(SportDesign, null);
            AddEllipse(SportDesign, null, Linear(SportBorderTop = new GradientStop(), SportBorderBottom = new GradientStop()));
            AddEllipse(SportDesign, null, SportInnerRing = new SolidColorBrush());
            SportScaleCanvas = AddCanvas(SportDesign);
            SportModeText = AddText(SportDesign);
            SportValueText = AddText(SportDesign);
            SportShadowCanvas2 = AddShadowNeedle(SportDesign, out SportNeedleShadow2, out SportNeedleRotationShadow2);
            SportShadowCanvas1 = AddShadowNeedle(SportDesign, out SportNeedleShadow1, out SportNeedleRotationShadow1);
            SportNeedleMain = AddNeedle(SportDesign, Linear(SportNeedleGradient1 = new GradientStop(), SportNeedleGradient2 = new GradientStop(), SportNeedleGradient3 = new GradientStop()), SportNeedleBorder = new SolidColorBrush(), out SportNeedleRotation);
            AddEllipse(SportDesign, Radial(SportShaftCenter = new GradientStop(), SportShaftEdge = new GradientStop()), SportShaftBorder = new SolidColorBrush(), size: 8);

            RetroDesign = AddDesign(root);
            AddEllipse(RetroDesign, null, RetroGlow = new SolidColorBrush());
            AddEllipse(RetroDesign, null, RetroBorder = new SolidColorBrush());
            RetroScaleCanvas = AddCanvas(RetroDesign);
            RetroModeText = AddText(RetroDesign);
            RetroValueText = AddText(RetroDesign);
            RetroShadowCanvas2 = AddShadowNeedle(RetroDesign, out RetroNeedleShadow2, out RetroNeedleRotationShadow2);
            RetroShadowCanvas1 = AddShadowNeedle(RetroDesign, out RetroNeedleShadow1, out RetroNeedleRotationShadow1);
            RetroNeedleMain = AddNeedle(RetroDesign, RetroNeedleColor = new SolidColorBrush(), null, out RetroNeedleRotation);

            LuxuryDesign = AddDesign(root);
            AddEllipse(LuxuryDesign, Radial(LuxuryGradientCenter = new GradientStop(), LuxuryGradientEdge = new GradientStop()));
            LuxuryScaleCanvas = AddCanvas(LuxuryDesign);
            LuxuryModeText = AddText(LuxuryDesign);
            LuxuryValueText = AddText(LuxuryDesign);
            LuxuryShadowCanvas2 = AddShadowNeedle(LuxuryDesign, out LuxuryNeedleShadow2, out LuxuryNeedleRotationShadow2);
            LuxuryShadowCanvas1 = AddShadowNeedle(LuxuryDesign, out LuxuryNeedleShadow1, out LuxuryNeedleRotationShadow1);
            LuxuryNeedleMain = AddNeedle(LuxuryDesign, Linear(LuxuryNeedleGradient1 = new GradientStop(), LuxuryNeedleGradient2 = new GradientStop(), LuxuryNeedleGradient3 = new GradientStop()), LuxuryNeedleStroke = new SolidColorBrush(), out LuxuryNeedleRotation);

            EclipseDesign = AddDesign(root);
            AddEllipse(EclipseDesign, Radial(EclipseGradientCenter = new GradientStop(), EclipseGradientEdge = new GradientStop()));
            AddEllipse(EclipseDesign, Radial(EclipseCorona1 = new GradientStop(), EclipseCorona2 = new GradientStop(), EclipseCorona3 = new GradientStop(), EclipseCorona4 = new GradientStop()));
            EclipseScaleCanvas = AddCanvas(EclipseDesign);
            EclipseModeText = AddText(EclipseDesign);
            EclipseValueText = AddText(EclipseDesign);
            EclipseShadowCanvas2 = AddShadowNeedle(EclipseDesign, out EclipseNeedleShadow2, out EclipseNeedleRotationShadow2);
            EclipseShadowCanvas1 = AddShadowNeedle(EclipseDesign, out EclipseNeedleShadow1, out EclipseNeedleRotationShadow1);
            EclipseNeedleMain = AddNeedle(EclipseDesign, Linear(EclipseNeedleGradient1 = new GradientStop(), EclipseNeedleGradient2 = new GradientStop(), EclipseNeedleGradient3 = new GradientStop()), EclipseNeedleStroke = new SolidColorBrush(), out EclipseNeedleRotation);
            EclipseShaft = AddEllipse(EclipseDesign, null);

            RacingDesign = AddDesign(root);
            AddEllipse(RacingDesign, null, RacingInnerRing = new SolidColorBrush());
            RacingScaleCanvas = AddCanvas(RacingDesign);
            RacingModeText = AddText(RacingDesign);
            RacingValueText = AddText(RacingDesign);
            RacingShadowCanvas2 = AddShadowNeedle(RacingDesign, out RacingNeedleShadow2, out RacingNeedleRotationShadow2);
            RacingShadowCanvas1 = AddShadowNeedle(RacingDesign, out RacingNeedleShadow1, out RacingNeedleRotationShadow1);
            RacingNeedleMain = AddNeedle(RacingDesign, Linear(RacingNeedleGradient1 = new GradientStop(), RacingNeedleGradient2 = new GradientStop(), RacingNeedleGradient3 = new GradientStop()), null, out RacingNeedleRotation);

            CarbonDesign = AddDesign(root);
            AddEllipse(CarbonDesign, null, Linear(CarbonBorderTop = new GradientStop(), CarbonBorderBottom = new GradientStop()));
            CarbonScaleCanvas = AddCanvas(CarbonDesign);
            CarbonModeText = AddText(CarbonDesign);
            CarbonValueText = AddText(CarbonDesign);
            CarbonValueText.Foreground = Linear(CarbonValueGradient1 = new GradientStop(), CarbonValueGradient2 = new GradientStop());
            CarbonShadowCanvas2 = AddShadowNeedle(CarbonDesign, out CarbonNeedleShadow2, out CarbonNeedleRotationShadow2);
            CarbonShadowCanvas1 = AddShadowNeedle(CarbonDesign, out CarbonNeedleShadow1, out CarbonNeedleRotationShadow1);
            CarbonNeedleMain = AddNeedle(CarbonDesign, Linear(CarbonNeedleGradient1 = new GradientStop(), CarbonNeedleGradient2 = new GradientStop(), CarbonNeedleGradient3 = new GradientStop(), CarbonNeedleGradient4 = new GradientStop()), null, out CarbonNeedleRotation);

            StealthDesign = AddDesign(root);
            AddEllipse(StealthDesign, Radial(StealthGradientCenter = new GradientStop(), StealthGradientEdge = new GradientStop()));
            StealthScaleCanvas = AddCanvas(StealthDesign);
            StealthModeText = AddText(StealthDesign);
            StealthValueText = AddText(StealthDesign);
            StealthShadowCanvas2 = AddShadowNeedle(StealthDesign, out StealthNeedleShadow2, out StealthNeedleRotationShadow2);
            StealthShadowCanvas1 = AddShadowNeedle(StealthDesign, out StealthNeedleShadow1, out StealthNeedleRotationShadow1);
            StealthNeedleMain = AddNeedle(StealthDesign, StealthNeedleColor = new SolidColorBrush(), null, out StealthNeedleRotation);
            StealthShaft = AddEllipse(StealthDesign, null);

            PlasmaDesign = AddDesign(root);
            AddEllipse(PlasmaDesign, null, PlasmaGlowOuter = new SolidColorBrush());
            AddEllipse(PlasmaDesign, null, Linear(PlasmaBorder1 = new GradientStop(), PlasmaBorder2 = new GradientStop()));
            PlasmaScaleCanvas = AddCanvas(PlasmaDesign);
            PlasmaModeText = AddText(PlasmaDesign);
            PlasmaValueText = AddText(PlasmaDesign);
            PlasmaShadowCanvas2 = AddShadowNeedle(PlasmaDesign, out PlasmaNeedleShadow2, out PlasmaNeedleRotationShadow2);
            PlasmaShadowCanvas1 = AddShadowNeedle(PlasmaDesign, out PlasmaNeedleShadow1, out PlasmaNeedleRotationShadow1);
            PlasmaNeedleMain = AddNeedle(PlasmaDesign, PlasmaNeedleColor = new SolidColorBrush(), PlasmaNeedleBorder = new SolidColorBrush(), out PlasmaNeedleRotation);
            AddEllipse(PlasmaDesign, Radial(PlasmaShaftInner = new GradientStop(), PlasmaShaftOuter = new GradientStop()), size: 8);

            TitaniumDesign = AddDesign(root);
            AddEllipse(TitaniumDesign, Radial(TitaniumGradientCenter = new GradientStop(), TitaniumGradientMid = new GradientStop(), TitaniumGradientEdge = new GradientStop()));
            TitaniumScaleCanvas = AddCanvas(TitaniumDesign);
            TitaniumModeText = AddText(TitaniumDesign);
            TitaniumValueText = AddText(TitaniumDesign);
            TitaniumShadowCanvas2 = AddShadowNeedle(TitaniumDesign, out TitaniumNeedleShadow2, out TitaniumNeedleRotationShadow2);
            TitaniumShadowCanvas1 = AddShadowNeedle(TitaniumDesign, out TitaniumNeedleShadow1, out TitaniumNeedleRotationShadow1);
            TitaniumNeedleMain = AddNeedle(TitaniumDesign, Linear(TitaniumNeedleGradient1 = new GradientStop(), TitaniumNeedleGradient2 = new GradientStop(), TitaniumNeedleGradient3 = new GradientStop(), TitaniumNeedleGradient4 = new GradientStop()), TitaniumNeedleStroke = new SolidColorBrush(), out TitaniumNeedleRotation);

            HUDDesign = AddDesign(root);
            AddEllipse(HUDDesign, null, HUDGlowOuter = new SolidColorBrush());
            AddEllipse(HUDDesign, null, HUDBorder = new SolidColorBrush());
            HUDCross1 = AddLine(HUDDesign);
            HUDCross2 = AddLine(HUDDesign);
            HUDCross3 = AddLine(HUDDesign);
            HUDCross4 = AddLine(HUDDesign);
            HUDRing1 = AddEllipse(HUDDesign, null);
            HUDScaleCanvas = AddCanvas(HUDDesign);
            HUDModeText = AddText(HUDDesign);
            HUDValueText = AddText(HUDDesign);
            HUDShadowCanvas2 = AddShadowNeedle(HUDDesign, out HUDNeedleShadow2, out HUDNeedleRotationShadow2);
            HUDShadowCanvas1 = AddShadowNeedle(HUDDesign, out HUDNeedleShadow1, out HUDNeedleRotationShadow1);
            HUDNeedleMain = AddNeedle(HUDDesign, HUDNeedleColor = new SolidColorBrush(), null, out HUDNeedleRotation);

            InfernoDesign = AddDesign(root);
            InfernoScaleCanvas = AddCanvas(InfernoDesign);
            InfernoModeText = AddText(InfernoDesign);
            InfernoValueText = AddText(InfernoDesign);
            InfernoShadowCanvas2 = AddShadowNeedle(InfernoDesign, out InfernoNeedleShadow2, out InfernoNeedleRotationShadow2);
            InfernoShadowCanvas1 = AddShadowNeedle(InfernoDesign, out InfernoNeedleShadow1, out InfernoNeedleRotationShadow1);
            InfernoNeedleMain = AddNeedle(InfernoDesign, Linear(InfernoNeedleGradient1 = new GradientStop(), InfernoNeedleGradient2 = new GradientStop(), InfernoNeedleGradient3 = new GradientStop()), null, out InfernoNeedleRotation);

            ArcticDesign = AddDesign(root);
            AddEllipse(ArcticDesign, Radial(ArcticGradientCenter = new GradientStop(), ArcticGradientEdge = new GradientStop()));
            ArcticScaleCanvas = AddCanvas(ArcticDesign);
            ArcticModeText = AddText(ArcticDesign);
            ArcticValueText = AddText(ArcticDesign);
            ArcticShadowCanvas2 = AddShadowNeedle(ArcticDesign, out ArcticNeedleShadow2, out ArcticNeedleRotationShadow2);
            ArcticShadowCanvas1 = AddShadowNeedle(ArcticDesign, out ArcticNeedleShadow1, out ArcticNeedleRotationShadow1);
            ArcticNeedleMain = AddNeedle(ArcticDesign, Linear(ArcticNeedleGradient1 = new GradientStop(), ArcticNeedleGradient2 = new GradientStop(), ArcticNeedleGradient3 = new GradientStop()), ArcticNeedleStroke = new SolidColorBrush(), out ArcticNeedleRotation);

            MidnightDesign = AddDesign(root);
            AddEllipse(MidnightDesign, Radial(MidnightGradientCenter = new GradientStop(), MidnightGradientEdge = new GradientStop()));
            MidnightScaleCanvas = AddCanvas(MidnightDesign);
            MidnightModeText = AddText(MidnightDesign);
            MidnightValueText = AddText(MidnightDesign);
            MidnightShadowCanvas2 = AddShadowNeedle(MidnightDesign, out MidnightNeedleShadow2, out MidnightNeedleRotationShadow2);
            MidnightShadowCanvas1 = AddShadowNeedle(MidnightDesign, out MidnightNeedleShadow1, out MidnightNeedleRotationShadow1);
            MidnightNeedleMain = AddNeedle(MidnightDesign, MidnightNeedleColor = new SolidColorBrush(), null, out MidnightNeedleRotation);

            ForgeDesign = AddDesign(root);
            ForgeScaleCanvas = AddCanvas(ForgeDesign);
            ForgeModeText = AddText(ForgeDesign);
            ForgeValueText = AddText(ForgeDesign);
            ForgeShadowCanvas2 = AddShadowNeedle(ForgeDesign, out ForgeNeedleShadow2, out ForgeNeedleRotationShadow2);
            ForgeShadowCanvas1 = AddShadowNeedle(ForgeDesign, out ForgeNeedleShadow1, out ForgeNeedleRotationShadow1);
            ForgeNeedleMain = AddNeedle(ForgeDesign, Linear(ForgeNeedleGradient1 = new GradientStop(), ForgeNeedleGradient2 = new GradientStop(), ForgeNeedleGradient3 = new GradientStop()), null, out ForgeNeedleRotation);

            PhantomDesign = AddDesign(root);
            AddEllipse(PhantomDesign, Radial(PhantomGradientCenter = new GradientStop(), PhantomGradientEdge = new GradientStop()));
            AddEllipse(PhantomDesign, null, PhantomGlowOuter = new SolidColorBrush());
            AddEllipse(PhantomDesign, null, PhantomBorder = new SolidColorBrush());
            PhantomScaleCanvas = AddCanvas(PhantomDesign);
            PhantomModeText = AddText(PhantomDesign);
            PhantomValueText = AddText(PhantomDesign);
            PhantomShadowCanvas2 = AddShadowNeedle(PhantomDesign, out PhantomNeedleShadow2, out PhantomNeedleRotationShadow2);
            PhantomShadowCanvas1 = AddShadowNeedle(PhantomDesign, out PhantomNeedleShadow1, out PhantomNeedleRotationShadow1);
            PhantomNeedleMain = AddNeedle(PhantomDesign, PhantomNeedleColor = new SolidColorBrush(), PhantomNeedleBorderBrush = new SolidColorBrush(), out PhantomNeedleRotation);
            AddEllipse(PhantomDesign, Radial(PhantomShaftInner = new GradientStop(), PhantomShaftOuter = new GradientStop()), size: 8);

            QuantumDesign = AddDesign(root);
            AddEllipse(QuantumDesign, Radial(QuantumGradientCenter = new GradientStop(), QuantumGradientMid = new GradientStop(), QuantumGradientEdge = new GradientStop()));
            QuantumLatticeCanvas = AddCanvas(QuantumDesign);
            AddEllipse(QuantumDesign, null, QuantumOuterRingStroke = new SolidColorBrush()).Effect = QuantumOuterRingGlow = new DropShadowEffect();
            AddEllipse(QuantumDesign, null, QuantumInnerRingStroke = new SolidColorBrush());
            QuantumScaleCanvas = AddCanvas(QuantumDesign);
            QuantumProgressArc = AddPath(QuantumDesign, null, Linear(QuantumProgressArcGradient1 = new GradientStop(), QuantumProgressArcGradient2 = new GradientStop(), QuantumProgressArcGradient3 = new GradientStop()));
            QuantumModeText = AddText(QuantumDesign);
            QuantumValueText = AddText(QuantumDesign);
            QuantumShadowCanvas2 = AddShadowNeedle(QuantumDesign, out QuantumNeedleShadow2, out QuantumNeedleRotationShadow2);
            QuantumShadowCanvas1 = AddShadowNeedle(QuantumDesign, out QuantumNeedleShadow1, out QuantumNeedleRotationShadow1);
            QuantumNeedleMain = AddNeedle(QuantumDesign, Linear(QuantumNeedleGradient1 = new GradientStop(), QuantumNeedleGradient2 = new GradientStop(), QuantumNeedleGradient3 = new GradientStop()), null, out QuantumNeedleRotation);
            AddEllipse(QuantumDesign, QuantumShaftFill = new SolidColorBrush(), QuantumShaftStroke = new SolidColorBrush(), size: 8);
            AddEllipse(QuantumDesign, QuantumShaftCore = new SolidColorBrush(), size: 4);

            OrigamiDesign = AddDesign(root);
            AddEllipse(OrigamiDesign, Radial(OrigamiGradientCenter = new GradientStop(), OrigamiGradientEdge = new GradientStop()));
            OrigamiFacetsCanvas = AddCanvas(OrigamiDesign);
            AddEllipse(OrigamiDesign, null, OrigamiBorderOuter = new SolidColorBrush());
            AddEllipse(OrigamiDesign, null, OrigamiBorderInner = new SolidColorBrush());
            OrigamiScaleCanvas = AddCanvas(OrigamiDesign);
            OrigamiProgressArcBg = AddPath(OrigamiDesign, null, OrigamiProgressArcBgStroke = new SolidColorBrush());
            OrigamiProgressArc = AddPath(OrigamiDesign, null, OrigamiProgressArcStroke = new SolidColorBrush());
            OrigamiModeText = AddText(OrigamiDesign);
            OrigamiValueText = AddText(OrigamiDesign);
            OrigamiShadowCanvas2 = AddShadowNeedle(OrigamiDesign, out OrigamiNeedleShadow2, out OrigamiNeedleRotationShadow2);
            OrigamiShadowCanvas1 = AddShadowNeedle(OrigamiDesign, out OrigamiNeedleShadow1, out OrigamiNeedleRotationShadow1);
            OrigamiNeedleMain = AddNeedle(OrigamiDesign, Linear(OrigamiNeedleGradient1 = new GradientStop(), OrigamiNeedleGradient2 = new GradientStop(), OrigamiNeedleGradient3 = new GradientStop()), OrigamiNeedleStroke = new SolidColorBrush(), out OrigamiNeedleRotation);
            AddEllipse(OrigamiDesign, OrigamiShaftFill = new SolidColorBrush(), OrigamiShaftStroke = new SolidColorBrush(), size: 8);
            AddEllipse(OrigamiDesign, OrigamiShaftCore = new SolidColorBrush(), size: 4);

            AuroraDesign = AddDesign(root);
            AddEllipse(AuroraDesign, Radial(AuroraGradientCenter = new GradientStop(), AuroraGradientMid = new GradientStop(), AuroraGradientEdge = new GradientStop()));
            AuroraSceneCanvas = AddCanvas(AuroraDesign);
            AuroraBand1 = AddPath(AuroraSceneCanvas, Linear(AuroraBand1Color1 = new GradientStop(), AuroraBand1Color2 = new GradientStop()));
            AuroraBand2 = AddPath(AuroraSceneCanvas, Linear(AuroraBand2Color = new GradientStop()));
            AddEllipse(AuroraDesign, null, AuroraBorder = new SolidColorBrush());
            AuroraScaleCanvas = AddCanvas(AuroraDesign);
            AuroraProgressArc = AddPath(AuroraDesign, null, AuroraProgressArcStroke = new SolidColorBrush());
            AuroraModeText = AddText(AuroraDesign);
            AuroraValueText = AddText(AuroraDesign);
            AuroraShadowCanvas2 = AddShadowNeedle(AuroraDesign, out AuroraNeedleShadow2, out AuroraNeedleRotationShadow2);
            AuroraShadowCanvas1 = AddShadowNeedle(AuroraDesign, out AuroraNeedleShadow1, out AuroraNeedleRotationShadow1);
            AuroraNeedleMain = AddNeedle(AuroraDesign, Linear(AuroraNeedleGradient1 = new GradientStop(), AuroraNeedleGradient2 = new GradientStop(), AuroraNeedleGradient3 = new GradientStop()), null, out AuroraNeedleRotation);
            AddEllipse(AuroraDesign, AuroraShaftFill = new SolidColorBrush(), size: 8);
            AddEllipse(AuroraDesign, AuroraShaftCore = new SolidColorBrush(), size: 4);

            BioluminescentDesign = AddDesign(root);
            AddEllipse(BioluminescentDesign, Radial(BioGradientCenter = new GradientStop(), BioGradientMid = new GradientStop(), BioGradientEdge = new GradientStop()));
            AddEllipse(BioluminescentDesign, Radial(BioCoreCenter = new GradientStop(), BioCoreMid = new GradientStop()));
            BioFilamentCanvas = AddCanvas(BioluminescentDesign);
            AddEllipse(BioluminescentDesign, null, BioOuterRing = new SolidColorBrush());
            BioluminescentScaleCanvas = AddCanvas(BioluminescentDesign);
            BioluminescentProgressArcBg = AddPath(BioluminescentDesign, null, BioluminescentProgressArcBgStroke = new SolidColorBrush());
            BioluminescentProgressArc = AddPath(BioluminescentDesign, null, BioluminescentProgressArcStroke = new SolidColorBrush());
            BioluminescentModeText = AddText(BioluminescentDesign);
            BioluminescentValueText = AddText(BioluminescentDesign);
            BioluminescentShadowCanvas2 = AddShadowNeedle(BioluminescentDesign, out BioluminescentNeedleShadow2, out BioluminescentNeedleRotationShadow2);
            BioluminescentShadowCanvas1 = AddShadowNeedle(BioluminescentDesign, out BioluminescentNeedleShadow1, out BioluminescentNeedleRotationShadow1);
            BioluminescentNeedleMain = AddNeedle(BioluminescentDesign, Linear(BioNeedleGradient1 = new GradientStop(), BioNeedleGradient2 = new GradientStop(), BioNeedleGradient3 = new GradientStop()), null, out BioluminescentNeedleRotation);
            AddEllipse(BioluminescentDesign, BioShaftFill = new SolidColorBrush(), BioShaftStroke = new SolidColorBrush(), size: 8);
            AddEllipse(BioluminescentDesign, BioShaftCore = new SolidColorBrush(), size: 4);

            SolarFlareDesign = AddDesign(root);
            AddEllipse(SolarFlareDesign, Radial(SolarGradientCenter = new GradientStop(), SolarGradientMid = new GradientStop(), SolarGradientEdge = new GradientStop()));
            SolarFlareCanvas = AddCanvas(SolarFlareDesign);
            AddEllipse(SolarFlareDesign, Radial(SolarCoreInner = new GradientStop(), SolarCoreMid = new GradientStop(), SolarCoreOuter = new GradientStop(), SolarCoreEdge = new GradientStop()));
            AddEllipse(SolarFlareDesign, null, SolarOuterRing = new SolidColorBrush());
            SolarFlareScaleCanvas = AddCanvas(SolarFlareDesign);
            SolarFlareProgressArc = AddPath(SolarFlareDesign, null, SolarFlareProgressArcStroke = new SolidColorBrush());
            SolarFlareModeText = AddText(SolarFlareDesign);
            SolarFlareValueText = AddText(SolarFlareDesign);
            SolarFlareShadowCanvas2 = AddShadowNeedle(SolarFlareDesign, out SolarFlareNeedleShadow2, out SolarFlareNeedleRotationShadow2);
            SolarFlareShadowCanvas1 = AddShadowNeedle(SolarFlareDesign, out SolarFlareNeedleShadow1, out SolarFlareNeedleRotationShadow1);
            SolarFlareNeedleMain = AddNeedle(SolarFlareDesign, Linear(SolarNeedleGradient1 = new GradientStop(), SolarNeedleGradient2 = new GradientStop(), SolarNeedleGradient3 = new GradientStop()), null, out SolarFlareNeedleRotation);
            AddEllipse(SolarFlareDesign, SolarShaftFill = new SolidColorBrush(), SolarShaftStroke = new SolidColorBrush(), size: 8);
            AddEllipse(SolarFlareDesign, SolarShaftCore = new SolidColorBrush(), size: 4);

            RainbowDesign = AddDesign(root);
            AddEllipse(RainbowDesign, Radial(RainbowGradientCenter = new GradientStop(), RainbowGradientEdge = new GradientStop()), RainbowBorder = new SolidColorBrush());
            RainbowArcCanvas = AddCanvas(RainbowDesign);
            RainbowSeg0 = AddPath(RainbowArcCanvas, null);
            RainbowSeg1 = AddPath(RainbowArcCanvas, null);
            RainbowSeg2 = AddPath(RainbowArcCanvas, null);
            RainbowSeg3 = AddPath(RainbowArcCanvas, null);
            RainbowSeg4 = AddPath(RainbowArcCanvas, null);
            RainbowSeg5 = AddPath(RainbowArcCanvas, null);
            RainbowSeg6 = AddPath(RainbowArcCanvas, null);
            RainbowScaleCanvas = AddCanvas(RainbowDesign);
            RainbowModeText = AddText(RainbowDesign);
            RainbowValueText = AddText(RainbowDesign);
            RainbowShadowCanvas2 = AddShadowNeedle(RainbowDesign, out RainbowNeedleShadow2, out RainbowNeedleRotationShadow2);
            RainbowShadowCanvas1 = AddShadowNeedle(RainbowDesign, out RainbowNeedleShadow1, out RainbowNeedleRotationShadow1);
            RainbowNeedleMain = AddNeedle(RainbowDesign, Linear(RainbowNeedleGradient1 = new GradientStop(), RainbowNeedleGradient2 = new GradientStop()), null, out RainbowNeedleRotation);
            AddEllipse(RainbowDesign, RainbowShaftFill = new SolidColorBrush(), RainbowShaftStroke = new SolidColorBrush(), size: 8);

            VUDesign = AddDesign(root);
            AddEllipse(VUDesign, Linear(VUBezelTop = new GradientStop(), VUBezelMid = new GradientStop(), VUBezelBottom = new GradientStop()));
            AddEllipse(VUDesign, Radial(VUFaceCenter = new GradientStop(), VUFaceMid = new GradientStop(), VUFaceEdge = new GradientStop()));
            VUScaleCanvas = AddCanvas(VUDesign);
            VUDecorBrand = AddText(VUDesign);
            VUDecorUnits = AddText(VUDesign);
            VUModeText = AddText(VUDesign);
            VUValueText = AddText(VUDesign);
            VUShadowCanvas2 = AddShadowNeedle(VUDesign, out VUNeedleShadow2, out VUNeedleRotationShadow2);
            VUShadowCanvas1 = AddShadowNeedle(VUDesign, out VUNeedleShadow1, out VUNeedleRotationShadow1);
            VUNeedleMain = AddNeedle(VUDesign, VUNeedleColor = new SolidColorBrush(), VUNeedleStroke = new SolidColorBrush(), out VUNeedleRotation);
            AddEllipse(VUDesign, VUShaftFill = new SolidColorBrush(), size: 8);

            AviationDesign = AddDesign(root);
            AddEllipse(AviationDesign, Linear(AviationBezelTop = new GradientStop(), AviationBezelBottom = new GradientStop()));
            AddEllipse(AviationDesign, Linear(AviationSkyTop = new GradientStop(), AviationSkyBottom = new GradientStop(), AviationGroundTop = new GradientStop(), AviationGroundBottom = new GradientStop()));
            AviationPitchCanvas = AddCanvas(AviationDesign);
            AviationZoneCanvas = AddCanvas(AviationDesign);
            AviationScaleCanvas = AddCanvas(AviationDesign);
            AviationModeText = AddText(AviationDesign);
            AviationValueText = AddText(AviationDesign);
            AviationShadowCanvas2 = AddShadowNeedle(AviationDesign, out AviationNeedleShadow2, out AviationNeedleRotationShadow2);
            AviationShadowCanvas1 = AddShadowNeedle(AviationDesign, out AviationNeedleShadow1, out AviationNeedleRotationShadow1);
            AviationNeedleMain = AddNeedle(AviationDesign, AviationNeedleColor = new SolidColorBrush(), null, out AviationNeedleRotation);
            AddEllipse(AviationDesign, AviationShaftFill = new SolidColorBrush(), size: 8);

            TachometerDesign = AddDesign(root);
            AddEllipse(TachometerDesign, Linear(TachoBezelTop = new GradientStop(), TachoBezelMid = new GradientStop(), TachoBezelBottom = new GradientStop()));
            AddEllipse(TachometerDesign, Radial(TachoFaceCenter = new GradientStop(), TachoFaceMid = new GradientStop(), TachoFaceEdge = new GradientStop()));
            TachometerScaleCanvas = AddCanvas(TachometerDesign);
            TachometerModeText = AddText(TachometerDesign);
            TachometerValueText = AddText(TachometerDesign);
            TachometerShadowCanvas2 = AddShadowNeedle(TachometerDesign, out TachometerNeedleShadow2, out TachometerNeedleRotationShadow2);
            TachometerShadowCanvas1 = AddShadowNeedle(TachometerDesign, out TachometerNeedleShadow1, out TachometerNeedleRotationShadow1);
            TachometerNeedleMain = AddNeedle(TachometerDesign, Linear(TachoNeedleGradient1 = new GradientStop(), TachoNeedleGradient2 = new GradientStop(), TachoNeedleGradient3 = new GradientStop()), null, out TachometerNeedleRotation);
            AddEllipse(TachometerDesign, TachoShaftFill = new SolidColorBrush(), TachoShaftStroke = new SolidColorBrush(), size: 8);

            PressureDesign = AddDesign(root);
            AddEllipse(PressureDesign, Radial(PressureBezelInner = new GradientStop(), PressureBezelMid = new GradientStop(), PressureBezelOuter = new GradientStop()));
            AddEllipse(PressureDesign, Radial(PressureFaceCenter = new GradientStop(), PressureFaceMid = new GradientStop(), PressureFaceEdge = new GradientStop()));
            PressureScaleCanvas = AddCanvas(PressureDesign);
            PressureModeText = AddText(PressureDesign);
            PressureValueText = AddText(PressureDesign);
            PressureShadowCanvas2 = AddShadowNeedle(PressureDesign, out PressureNeedleShadow2, out PressureNeedleRotationShadow2);
            PressureShadowCanvas1 = AddShadowNeedle(PressureDesign, out PressureNeedleShadow1, out PressureNeedleRotationShadow1);
            PressureNeedleMain = AddNeedle(PressureDesign, PressureNeedleColor = new SolidColorBrush(), PressureNeedleStroke = new SolidColorBrush(), out PressureNeedleRotation);
            AddEllipse(PressureDesign, PressureShaftFill = new SolidColorBrush(), PressureShaftStroke = new SolidColorBrush(), size: 8);

            HolographicDesign = AddDesign(root);
            AddEllipse(HolographicDesign, Radial(HoloGradientCenter = new GradientStop(), HoloGradientEdge = new GradientStop()));
            HoloHexCanvas = AddCanvas(HolographicDesign);
            HolographicScaleCanvas = AddCanvas(HolographicDesign);
            HolographicProgressArc = AddPath(HolographicDesign, null, HolographicProgressArcStroke = new SolidColorBrush());
            HolographicModeText = AddText(HolographicDesign);
            HolographicValueText = AddText(HolographicDesign);
            HolographicShadowCanvas2 = AddShadowNeedle(HolographicDesign, out HolographicNeedleShadow2, out HolographicNeedleRotationShadow2);
            HolographicShadowCanvas1 = AddShadowNeedle(HolographicDesign, out HolographicNeedleShadow1, out HolographicNeedleRotationShadow1);
            HolographicNeedleMain = AddNeedle(HolographicDesign, Linear(HoloNeedleGradient1 = new GradientStop(), HoloNeedleGradient2 = new GradientStop()), null, out HolographicNeedleRotation);
            AddEllipse(HolographicDesign, HoloShaftFill = new SolidColorBrush(), HoloShaftStroke = new SolidColorBrush(), size: 8);

            NeuralDesign = AddDesign(root);
            AddEllipse(NeuralDesign, Radial(NeuralGradientCenter = new GradientStop(), NeuralGradientEdge = new GradientStop()));
            NeuralNodesCanvas = AddCanvas(NeuralDesign);
            NeuralScaleCanvas = AddCanvas(NeuralDesign);
            NeuralProgressArc = AddPath(NeuralDesign, null, Linear(NeuralProgressArcGradient1 = new GradientStop(), NeuralProgressArcGradient2 = new GradientStop()));
            NeuralModeText = AddText(NeuralDesign);
            NeuralValueText = AddText(NeuralDesign);
            NeuralShadowCanvas2 = AddShadowNeedle(NeuralDesign, out NeuralNeedleShadow2, out NeuralNeedleRotationShadow2);
            NeuralShadowCanvas1 = AddShadowNeedle(NeuralDesign, out NeuralNeedleShadow1, out NeuralNeedleRotationShadow1);
            NeuralNeedleMain = AddNeedle(NeuralDesign, Linear(NeuralNeedleGradient1 = new GradientStop(), NeuralNeedleGradient2 = new GradientStop()), null, out NeuralNeedleRotation);
            AddEllipse(NeuralDesign, NeuralShaftFill = new SolidColorBrush(), NeuralShaftStroke = new SolidColorBrush(), size: 8);

            TronDesign = AddDesign(root);
            AddEllipse(TronDesign, Linear(TronGradientTop = new GradientStop(), TronGradientBottom = new GradientStop()));
            TronGridCanvas = AddCanvas(TronDesign);
            AddEllipse(TronDesign, null, TronOuterStroke = new SolidColorBrush());
            AddEllipse(TronDesign, null, TronInnerStroke = new SolidColorBrush());
            TronScaleCanvas = AddCanvas(TronDesign);
            TronProgressArcBg = AddPath(TronDesign, null, TronProgressArcBgStroke = new SolidColorBrush());
            TronProgressArc = AddPath(TronDesign, null, Linear(TronProgressArcGradient1 = new GradientStop(), TronProgressArcGradient2 = new GradientStop()));
            TronCornersCanvas = AddCanvas(TronDesign);
            TronModeText = AddText(TronDesign);
            TronValueText = AddText(TronDesign);
            TronShadowCanvas2 = AddShadowNeedle(TronDesign, out TronNeedleShadow2, out TronNeedleRotationShadow2);
            TronShadowCanvas1 = AddShadowNeedle(TronDesign, out TronNeedleShadow1, out TronNeedleRotationShadow1);
            TronNeedleMain = AddNeedle(TronDesign, Linear(TronNeedleGradient1 = new GradientStop(), TronNeedleGradient2 = new GradientStop()), null, out TronNeedleRotation);
            AddEllipse(TronDesign, TronShaftFill = new SolidColorBrush(), TronShaftStroke = new SolidColorBrush(), size: 8);

            HyperspeedDesign = AddDesign(root);
            AddEllipse(HyperspeedDesign, Radial(HyperGradientCenter = new GradientStop(), HyperGradientMid = new GradientStop(), HyperGradientEdge = new GradientStop()));
            HyperRingsCanvas = AddCanvas(HyperspeedDesign);
            HyperStreaksCanvas = AddCanvas(HyperspeedDesign);
            AddEllipse(HyperspeedDesign, null, HyperOuterRing = new SolidColorBrush());
            HyperspeedScaleCanvas = AddCanvas(HyperspeedDesign);
            HyperspeedProgressArc = AddPath(HyperspeedDesign, null, HyperspeedProgressArcStroke = new SolidColorBrush());
            HyperspeedModeText = AddText(HyperspeedDesign);
            HyperspeedValueText = AddText(HyperspeedDesign);
            HyperspeedShadowCanvas2 = AddShadowNeedle(HyperspeedDesign, out HyperspeedNeedleShadow2, out HyperspeedNeedleRotationShadow2);
            HyperspeedShadowCanvas1 = AddShadowNeedle(HyperspeedDesign, out HyperspeedNeedleShadow1, out HyperspeedNeedleRotationShadow1);
            HyperspeedNeedleMain = AddNeedle(HyperspeedDesign, Linear(HyperNeedleGradient1 = new GradientStop(), HyperNeedleGradient2 = new GradientStop(), HyperNeedleGradient3 = new GradientStop()), null, out HyperspeedNeedleRotation);
            AddEllipse(HyperspeedDesign, HyperShaftFill = new SolidColorBrush(), HyperShaftStroke = new SolidColorBrush(), size: 8);

            MercuryDesign = AddDesign(root);
            AddEllipse(MercuryDesign, Radial(MercuryBezelInner = new GradientStop(), MercuryBezelMid = new GradientStop(), MercuryBezelOuter = new GradientStop(), MercuryBezelEdge = new GradientStop()));
            AddEllipse(MercuryDesign, Radial(MercuryFaceCenter = new GradientStop(), MercuryFaceEdge = new GradientStop()));
            MercuryArcCanvas = AddCanvas(MercuryDesign);
            MercuryProgressArcBg = AddPath(MercuryArcCanvas, null, MercuryProgressArcBgStroke = new SolidColorBrush());
            MercuryProgressArc = AddPath(MercuryArcCanvas, null, Linear(MercuryProgressArcGradient1 = new GradientStop(), MercuryProgressArcGradient2 = new GradientStop(), MercuryProgressArcGradient3 = new GradientStop()));
            MercuryProgressArcShine = AddPath(MercuryArcCanvas, null);
            MercuryScaleCanvas = AddCanvas(MercuryDesign);
            MercuryModeText = AddText(MercuryDesign);
            MercuryValueText = AddText(MercuryDesign);
            MercuryShadowCanvas2 = AddShadowNeedle(MercuryDesign, out MercuryNeedleShadow2, out MercuryNeedleRotationShadow2);
            MercuryShadowCanvas1 = AddShadowNeedle(MercuryDesign, out MercuryNeedleShadow1, out MercuryNeedleRotationShadow1);
            MercuryNeedleMain = AddNeedle(MercuryDesign, Linear(MercuryNeedleGradient1 = new GradientStop(), MercuryNeedleGradient2 = new GradientStop(), MercuryNeedleGradient3 = new GradientStop()), null, out MercuryNeedleRotation);
            AddEllipse(MercuryDesign, Radial(MercuryShaftHighlight = new GradientStop(), MercuryShaftMid = new GradientStop(), MercuryShaftShadow = new GradientStop()), size: 8);
            AddEllipse(MercuryDesign, MercuryShaftCore = new SolidColorBrush(), size: 4);

            UnavailableLabel = AddText(root);
            UnavailableLabel.SetResourceReference(TextBlock.TextProperty, "LabelUnavailable");
            UnavailableLabel.Visibility = Visibility.Collapsed;
            UnlicensedLabel = AddText(root);
            UnlicensedLabel.SetResourceReference(TextBlock.TextProperty, "LabelUnlicensed");
            UnlicensedLabel.Visibility = Visibility.Collapsed;
            UnlicensedLabel.MouseLeftButtonDown += UnlicensedLabel_MouseLeftButtonDown;

            Content = root;
        }

        /// <summary>
        /// Adds a design container to the root. Every design shares the root's single cell and is
        /// stacked there, so showing one means making it Visible while the others stay Collapsed.
        /// </summary>
        private static Grid AddDesign(Panel root)
        {
            // Each design starts Collapsed, so right after construction no design takes layout
            // space or draws.
            var design = new Grid { Visibility = Visibility.Collapsed };
            root.Children.Add(design);
            return design;
        }

        /// <summary>
        /// A size of NaN, the default, means auto size, so the ellipse stretches across its Grid
        /// cell. A number such as 8 fixes both Width and Height, and a stretch-aligned Grid child
        /// of fixed size is centered. That centering is why the 8- and 4-unit shaft ellipses land
        /// in the middle of the design.
        /// </summary>
        private static Ellipse AddEllipse(Panel parent, Brush fill, Brush stroke = null, double size = double.NaN)
        {
            // A null fill or stroke draws nothing for that part. An ellipse created with both null
            // stays invisible until a brush is assigned.
            var ellipse = new Ellipse { Fill = fill, Stroke = stroke, Width = size, Height = size };
            parent.Children.Add(ellipse);
            return ellipse;
        }

        /// <summary>
        /// Returns a Line with no endpoints or stroke. It draws nothing until X1, Y1, X2, Y2 and
        /// Stroke are set.
        /// </summary>
        private static Line AddLine(Panel parent)
        {
            var line = new Line();
            parent.Children.Add(line);
            return line;
        }

        /// <summary>
        /// Canvas children are placed by Canvas.Left and Canvas.Top rather than stretched. Canvases
        /// are used for elements positioned by coordinates, such as ticks, arcs and needles.
        /// </summary>
        private static Canvas AddCanvas(Panel parent)
        {
            var canvas = new Canvas();
            parent.Children.Add(canvas);
            return canvas;
        }

        /// <summary>
        /// Mode and value texts come from here, so every text in a design starts at the exact
        /// center. They overlap until margins or alignment are changed.
        /// </summary>
        private static TextBlock AddText(Panel parent)
        {
            // Center alignment inside the Grid cell keeps the text in the middle of the dial
            // whatever size the control has.
            var text = new TextBlock { HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
            parent.Children.Add(text);
            return text;
        }

        /// <summary>
        /// The path is created with no Data, so it has no shape until geometry is assigned. The
        /// brushes passed in set only how it is drawn once a shape exists.
        /// </summary>
        private static Path AddPath(Panel parent, Brush fill, Brush stroke = null)
        {
            var path = new Path { Fill = fill, Stroke = stroke };
            parent.Children.Add(path);
            return path;
        }

        /// <summary>
        /// Wraps the shadow path in its own new Canvas and returns that canvas. Effects, opacity or
        /// offsets can then be applied to the canvas without touching the path's rotation.
        /// </summary>
        private static Canvas AddShadowNeedle(Panel parent, out Path needle, out RotateTransform rotation)
        {
            var canvas = AddCanvas(parent);
            // The angle starts at 0 and the pivot is (50,50) in the path's own coordinates. Needle
            // geometry must put its hub at that point, or the needle will swing around the wrong
            // spot.
            rotation = new RotateTransform(0, 50, 50);
            // The shadow path gets no fill or stroke here. Its look comes entirely from brushes
            // assigned to the path or to its canvas later.
            needle = AddPath(canvas, null);
            needle.RenderTransform = rotation;
            return canvas;
        }

        /// <summary>
        /// Unlike shadow needles, the main needle is added straight to the design Grid without a
        /// wrapping canvas. It returns the path and hands back its transform through rotation.
        /// </summary>
        private static Path AddNeedle(Panel parent, Brush fill, Brush stroke, out RotateTransform rotation)
        {
            // This uses the same (50,50) pivot as the shadow transforms, so all three needles stay
            // aligned when given equal angles.
            rotation = new RotateTransform(0, 50, 50);
            var needle = AddPath(parent, fill, stroke);
            needle.RenderTransform = rotation;
            return needle;
        }

        /// <summary>
        /// Builds a radial brush with default center and radii, from the stops in the order passed.
        /// The stops' own Offset values, not the argument order, decide where each color falls.
        /// </summary>
        private static RadialGradientBrush Radial(params GradientStop[] stops)
        {
            return new RadialGradientBrush(new GradientStopCollection(stops));
        }

        /// <summary>
        /// Builds a linear brush with the default StartPoint of (0,0) and EndPoint of (1,1), so
        /// without changes the gradient runs diagonally from top-left to bottom-right.
        /// </summary>
        private static LinearGradientBrush Linear(params GradientStop[] stops)
        {
            return new LinearGradientBrush(new GradientStopCollection(stops));
        }
    }
}

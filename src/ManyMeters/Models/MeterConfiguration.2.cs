using System.Windows.Media;

namespace ManyMeters.Models;

public class MeterConfiguration
{
    public string Id { get; set; } = Guid.NewGuid().ToString();
    public string Name { get; set; } = "Default Meter";
    public string FilterSensor { get; set; } = "CPU";
    public SensorType SensorType { get; set; } = SensorType.Temperature;
    public SensorCategory SensorCategory { get; set; } = SensorCategory.Auto;
    public string DisplayText { get; set; } = "CPU";
    public MeterDesignType DesignType { get; set; } = MeterDesignType.Classic;

    public Color BackgroundInside { get; set; } = Color.FromArgb(255, 26, 26, 26);
    public Color BackgroundOutside { get; set; } = Color.FromArgb(255, 0, 0, 0);
    public Color NeedleColor { get; set; } = Colors.Red;
    public Color ModeColor { get; set; } = Colors.White;
    public Color BorderColor { get; set; } = Color.FromArgb(255, 85, 85, 85);
    public Color ScaleWhite { get; set; } = Colors.White;
    public Color ScaleRed { get; set; } = Colors.Red;
    public Color ScaleValue { get; set; } = Colors.White;
    public Color ShaftColor { get; set; } = Color.FromArgb(255, 68, 68, 68);

    // Label/Mode text properties
    public bool LabelVisible { get; set; } = true;
    public TextSize LabelSize { get; set; } = TextSize.Small;
    public double LabelPositionX { get; set; } = 25;
    public double LabelPositionY { get; set; } = 35;

    // Value text properties
    public bool ValueVisible { get; set; } = true;
    public TextSize ValueSize { get; set; } = TextSize.Small;
    public double ValuePositionX { get; set; } = 25;
    public double ValuePositionY { get; set; } = 30;

    // Custom Design properties
    public MeterDesignType? CustomDesignType { get; set; }
    public bool NeedleShadow { get; set; } = false;

    public double NeedleStartAngle { get; set; } = -130;
    public double NeedleEndAngle { get; set; } = 130;
    public int RedZone { get; set; } = 85;
}

public enum MeterDesignType
{
    Classic,
    Modern,
    Vortex,
    ClassicCustom,
    Neon,
    Gauge
}

public enum TextSize
{
    Small,
    Medium,
    Large
}

public enum SensorType
{
    Temperature,
    Clock,
    Load,
    Fan,
    Power,
    Voltage,
    Data,
    SmallData,
    Throughput,
    Level,
    Time,
    Control,
    Other
}

public enum SensorCategory
{
    Auto,
    CPU,
    GPU,
    Memory,
    Storage,
    Network,
    Motherboard,
    Cooling,
    Battery,
    Other
}

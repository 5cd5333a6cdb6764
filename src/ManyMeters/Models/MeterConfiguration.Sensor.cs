/*
 * Holds a meter configuration's identity and sensor-selection settings, plus the enums used to
 * pick the sensor type and category. Each new instance receives a fresh GUID string as its Id, and
 * the defaults target a CPU temperature sensor with the category set to Auto.
 */
using System.Windows.Media;

namespace ManyMeters.Models;

public partial class MeterConfiguration
{
    public string Id { get; set; } = Guid.NewGuid().ToString();
    public string Name { get; set; } = "Default Meter";
    public string FilterSensor { get; set; } = "CPU";
    public SensorType SensorType { get; set; } = SensorType.Temperature;
    public SensorCategory SensorCategory { get; set; } = SensorCategory.Auto;
    public string DisplayText { get; set; } = "CPU";

    // Custom Design properties
    public MeterDesignType? CustomDesignType { get; set; }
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

/*
 * Holds one meter's binding state and eases its needle toward a target reading. UpdateValue only
 * records the target and raw reading. Each AnimateNeedle call moves the displayed value one step
 * and publishes it to CurrentValue, so the needle moves only as often as AnimateNeedle is called.
 */
using System.Runtime.CompilerServices;
using CommunityToolkit.Mvvm.ComponentModel;
using ManyMeters.Models;

namespace ManyMeters.ViewModels;

public partial class MeterViewModel : ObservableObject
{
 [ObservableProperty]
 private double _left;
 [ObservableProperty]
 private double _top;
 [ObservableProperty]
 private double _currentValue;
 [ObservableProperty]
 private bool _showUnlicensedLabel;
 [ObservableProperty]
 private double _rawValue;
 [ObservableProperty]
 private MeterConfiguration _configuration;
 /// <summary>
 /// _targetValue is the latest reading, and _displayValue is the needle's eased position, which
 /// only AnimateNeedle changes.
 /// </summary>
 private double _targetValue;
 private double _displayValue;
 [ObservableProperty]
 private NeedleMovement _needleMovement;
 [ObservableProperty]
 private ValueDisplayMode _valueDisplayMode;
 public string MetricDescription { get; private set; }
 [ObservableProperty]
 private string _metricName = string.Empty;
 [ObservableProperty]
 private string _rawValueUnit = "";
 [ObservableProperty]
 private bool _isAvailable = true;

 public MeterViewModel(MeterConfiguration configuration, string metricName = "", string metricDescription = "", bool isAvailable = true)
 {
 _configuration = configuration;
 MetricName = metricName;
 MetricDescription = metricDescription;
 IsAvailable = isAvailable;
 }

 public void UpdateFrom(MeterConfiguration configuration, string metricName, string metricDescription, bool isAvailable)
 {
 Configuration = configuration;
 MetricName = metricName;
 MetricDescription = metricDescription;
 // MetricDescription has a plain private setter, so its change notification is raised by hand.
 OnPropertyChanged(nameof(MetricDescription));
 IsAvailable = isAvailable;
 }

 public void UpdateValue(double value, string name, double rawValue =0, string rawUnit = "")
 {
 _targetValue = value;
 MetricName = name;
 RawValue = rawValue;
 RawValueUnit = rawUnit;
 }

 /// <summary>
 /// NaN means nothing has been published yet, so the first AnimateNeedle call always publishes.
 /// </summary>
 private double _lastPublishedValue = double.NaN;

 public void AnimateNeedle()
 {
 if (NeedleMovement == NeedleMovement.Instant)
 {
 // Teleport directly to the target value
 _displayValue = _targetValue;
 }
 else
 {
 double error = _targetValue - _displayValue;
 if (System.Math.Abs(error) <0.01)
 {
 _displayValue = _targetValue;
 }
 else
 {
 // Closes a fifth of the remaining gap per call: going from 0 toward 100, the display reads 20,
 // then 36, then 48.8.
 _displayValue += error /5.0;
 }
 }

 // Only update if change is significant
 if (!double.IsNaN(_lastPublishedValue) && System.Math.Abs(_displayValue - _lastPublishedValue) <0.005)
 return;

 _lastPublishedValue = _displayValue;
 CurrentValue = _displayValue;
 }
}

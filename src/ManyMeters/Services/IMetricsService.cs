/*
 * Contract for reading system metrics by MetricType: a value and a raw value, each in async and
 * sync form, plus unit, name, description, normalization type and availability. SetActiveMetrics
 * narrows the set, and callers dispose the service when done.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using LibreHardwareMonitor.Hardware;
using ManyMeters.Models;

namespace ManyMeters.Services;

public interface IMetricsService : IDisposable
{
    ValueTask InitializeAsync();
    ValueTask<double> GetMetricValueAsync(MetricType metricType);
    ValueTask<double> GetRawMetricValueAsync(MetricType metricType);
    double GetMetricValue(MetricType metricType);
    double GetRawMetricValue(MetricType metricType);
    void SetActiveMetrics(IEnumerable<MetricType> activeMetrics);
    string GetMetricUnit(MetricType metricType);
    string GetMetricName(MetricType metricType);
    string GetMetricDescription(MetricType metricType);
    string GetNormalizationType(MetricType metricType);
    bool IsMetricAvailable(MetricType metricType);
}

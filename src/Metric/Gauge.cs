/*
 * Describes a gauge metric by a fixed name, with an optional display name and description that
 * CreateMetric sends.
 */
namespace Librato.Metrics.Metric
{
    public class Gauge
    {
        public Gauge(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
    }
}

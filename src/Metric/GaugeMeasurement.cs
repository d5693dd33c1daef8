/*
 * Pairs a gauge name with one float reading; PostMeasurement sends a batch of these in one
 * request.
 */
namespace Librato.Metrics.Metric
{
    public class GaugeMeasurement
    {
        public GaugeMeasurement(string name, float value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public float Value { get; }
    }
}

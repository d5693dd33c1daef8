/*
 * Sends gauge definitions and readings to a metrics HTTP API through one shared WebClient. The
 * constructor sets the auth and JSON headers once, and every later call reuses them. CreateMetric
 * PUTs a definition to url/name, PostMeasurement POSTs readings, and DeleteMetric removes a gauge
 * by name. The base URL comes from LIBRATO_METRICS_URL when it is set, which lets tests redirect
 * traffic.
 */
using System;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;
using Librato.Metrics.Metric;

namespace Librato.Metrics
{
    public class MetricsManager
    {
        private readonly string url = Environment.GetEnvironmentVariable("LIBRATO_METRICS_URL") ?? "https://metrics-api.librato.com/v1/metrics";
        private readonly WebClient client = new WebClient();

        public MetricsManager(string apiUser, string apiToken)
        {
            client.Headers["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(apiUser + ":" + apiToken));
            client.Headers["Content-Type"] = "application/json";
        }

        public void CreateMetric(Gauge gauge)
        {
            client.UploadString(url + "/" + gauge.Name, "PUT", new JavaScriptSerializer().Serialize(new { type = "gauge", display_name = gauge.DisplayName, description = gauge.Description }));
        }

        public void PostMeasurement(params GaugeMeasurement[] measurements)
        {
            // The body has the shape {"gauges":[{"name":...,"value":...}]}; calling with no
            // arguments still sends an empty gauges array.
            client.UploadString(url, "POST", new JavaScriptSerializer().Serialize(new { gauges = Array.ConvertAll(measurements, m => new { name = m.Name, value = m.Value }) }));
        }

        public void DeleteMetric(Gauge gauge)
        {
            client.UploadString(url + "/" + gauge.Name, "DELETE", "");
        }
    }
}

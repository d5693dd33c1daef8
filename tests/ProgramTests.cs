/*
 * Runs the sample program's entry point against a local HttpListener and checks the exact HTTP
 * traffic it produces. Run starts a background loop that appends each request's method, path,
 * Authorization header and body to the shared requests string. It then points the metrics URL at
 * the listener through the environment variable, feeds three empty lines to stdin and captures
 * stdout. The first test expects two PUTs, ninety POSTs and two DELETEs in that order. The second
 * expects a usage message and no requests for an empty token.
 */
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Xunit;

namespace Librato.Metrics.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// Spaces on both sides match the separators that Run writes around the header field.
        /// </summary>
        private const string AUTH = " Basic dXNlcjp0b2tlbg== ";

        private string requests = "";

        private string Run(string token)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:8089/");
            listener.Start();
            Task.Run(() =>
            {
                while (true)
                {
                    var context = listener.GetContext();
                    requests += $"{context.Request.HttpMethod} {context.Request.RawUrl} {context.Request.Headers["Authorization"]} {new StreamReader(context.Request.InputStream).ReadToEnd()}\n";
                    context.Response.Close();
                }
            });
            Environment.SetEnvironmentVariable("LIBRATO_METRICS_URL", "http://127.0.0.1:8089/v1/metrics");
            // Three newlines supply input for any line reads the sample makes.
            Console.SetIn(new StringReader("\n\n\n"));
            var output = new StringWriter();
            Console.SetOut(output);
            typeof(MetricsManager).Assembly.EntryPoint.Invoke(null, new object[] { new[] { "user", token } });
            listener.Close();
            return output.ToString();
        }

        [Fact]
        public void SampleCreatesPostsAndDeletesBothGauges()
        {
            Run("token");

            // Quotes are stripped before matching, and [^}]+ accepts any value text.
            Assert.Matches(
                "^PUT /v1/metrics/computer.cpu" + AUTH + "{type:gauge,display_name:CPU Usage,description:CPU Usage for Computer}\n" +
                "PUT /v1/metrics/computer.ram" + AUTH + @"{type:gauge,display_name:RAM Free \(MB\),description:RAM Free for Computer}\n" +
                "(POST /v1/metrics" + AUTH + @"{gauges:\[{name:computer.cpu,value:[^}]+},{name:computer.ram,value:[^}]+}]}\n){90}" +
                "DELETE /v1/metrics/computer.cpu" + AUTH + "\nDELETE /v1/metrics/computer.ram" + AUTH + "$",
                requests.Replace("\"", ""));
        }

        [Fact]
        public void EmptyTokenPrintsUsageAndSendsNothing()
        {
            Assert.StartsWith("Usage: LibratoMetricsSample.exe", Run(""));
            Assert.Empty(requests);
        }
    }
}

/*
 * Runs a console demo that registers two gauges with a MetricsManager, posts CPU and free-RAM
 * readings to them, then deletes them. Main builds the manager from the credentials and waits for
 * Enter before each of the three steps, which keeps the order create, post, delete. All three
 * helpers refer to the gauges by the names "computer.cpu" and "computer.ram", so these names must
 * stay identical across them.
 */
using System;
using Librato.Metrics.Metric;

namespace Librato.Metrics.Sample
{
    class Program
    {
        private const string API_USER = "YOUR API USER";
        private const string API_TOKEN = "YOUR API TOKEN";

        static void Main(string[] args)
        {
            // Both values come from the command line only when exactly two arguments are given.
            // With any other count, both fall back to the constants.
            string apiUser = args.Length == 2 ? args[0] : API_USER;
            string apiToken = args.Length == 2 ? args[1] : API_TOKEN;

            // The run stops only on a null or empty value. The usage text then shows the expected
            // argument order, user first.
            if (string.IsNullOrEmpty(apiUser) || string.IsNullOrEmpty(apiToken))
            {
                Console.WriteLine("Usage: LibratoMetricsSample.exe <user@domain.com> <apiToken>");
            }
            else
            {
                var manager = new MetricsManager(apiUser, apiToken);

                Console.WriteLine("Press Enter to Create Metrics");
                Console.ReadLine();

                CreateComputerStatsMetrics(manager);

                Console.WriteLine("Press Enter to Log Metrics");
                Console.ReadLine();

                PostComputerStats(manager, 90);

                Console.WriteLine("Press Enter to Cleanup the Metrics");
                Console.ReadLine();

                CleanupComputerStats(manager);
            }
        }

        private static void CreateComputerStatsMetrics(MetricsManager manager)
        {
            var cpu = new Gauge("computer.cpu") { DisplayName = "CPU Usage", Description = "CPU Usage for Computer" };
            var ram = new Gauge("computer.ram") { DisplayName = "RAM Free (MB)", Description = "RAM Free for Computer" };

            manager.CreateMetric(cpu);
            manager.CreateMetric(ram);
        }

        /// <summary>
        /// Deleting needs only the gauge names, so display name and description are left unset.
        /// </summary>
        private static void CleanupComputerStats(MetricsManager manager)
        {
            var cpu = new Gauge("computer.cpu");
            var ram = new Gauge("computer.ram");

            manager.DeleteMetric(cpu);
            manager.DeleteMetric(ram);
        }

        /// <summary>
        /// Takes samplesToTake pairs of readings, one pair per second. With 90 samples, that is
        /// about 90 seconds of data.
        /// </summary>
        private static void PostComputerStats(MetricsManager manager, int samplesToTake)
        {
            using var ramCounter = new System.Diagnostics.PerformanceCounter("Memory", "Available MBytes");
            using var cpuCounter = new System.Diagnostics.PerformanceCounter
            {
                CategoryName = "Processor",
                CounterName = "% Processor Time",
                InstanceName = "_Total"
            };

            for (int i = 0; i < samplesToTake; i++)
            {
                var cpu = new GaugeMeasurement("computer.cpu", cpuCounter.NextValue());
                var ram = new GaugeMeasurement("computer.ram", ramCounter.NextValue());

                // Both readings are passed together in one PostMeasurement call.
                manager.PostMeasurement(cpu, ram);

                System.Threading.Thread.Sleep(1000);
            }
        }
    }
}

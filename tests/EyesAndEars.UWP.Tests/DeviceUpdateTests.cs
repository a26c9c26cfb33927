/*
 * Tests DataServices.UpdateDevice and the whole dashboard program against a ReadingsApi process
 * that the class shares through its xUnit fixture. Each test first rewrites the server's data with
 * Serve, so what the server returns is fixed per test. Reading and Status build entries in the
 * shape the server filters by device and orders by time. The checks cover status colour, which
 * sensor a gallery device reads, fallback values on failure, log paragraphs, spoken status
 * changes, and the console output of a real dashboard run.
 */
using EyesAndEars.UWP.Models;
using EyesAndEars.UWP.Services;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Windows.UI;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Documents;
using Xunit;

namespace EyesAndEars.UWP.Tests
{
    public class DeviceUpdateTests : IClassFixture<ReadingsServer>
    {
        /// <summary>
        /// Every entry gets this one time; tests serve at most one entry per device and list, so
        /// the server's choice of latest never depends on it.
        /// </summary>
        private const string Time = "2026-12-11T09:00:00";
        private readonly ReadingsServer _server;

        public DeviceUpdateTests(ReadingsServer server)
        {
            _server = server;
        }

        /// <summary>
        /// Reading is an object so that a non-numeric value can be served. The id 7 reappears as
        /// the second field of the log line.
        /// </summary>
        private static object Reading(int device, object reading)
        {
            return new { device, id = 7, reading, time = Time };
        }

        private static object Status(int device, string status)
        {
            return new { device, id = 3, status, time = Time };
        }

        /// <summary>
        /// Uses a fresh log and speaker with logging off, so only the returned Device is checked.
        /// </summary>
        private Task<Device> Update(int deviceId, string currentStatus)
        {
            return DataServices.UpdateDevice(_server.Url, deviceId, new RichTextBlock(), currentStatus, new MediaElement(), false);
        }

        /// <summary>
        /// Readings 39/40 and 48/49 bracket where devices 1 and 2 switch from LightSeaGreen to
        /// DarkSeaGreen while on; a status of off gives DarkRed.
        /// </summary>
        [Theory]
        [InlineData(1, "on", 39, nameof(Colors.LightSeaGreen))]
        [InlineData(1, "on", 40, nameof(Colors.DarkSeaGreen))]
        [InlineData(2, "on", 48, nameof(Colors.LightSeaGreen))]
        [InlineData(2, "on", 49, nameof(Colors.DarkSeaGreen))]
        [InlineData(1, "off", 40, nameof(Colors.DarkRed))]
        public async Task ColourFollowsStatusAndReading(int deviceId, string status, int reading, string colour)
        {
            _server.Serve(new[] { Reading(deviceId, reading) }, new[] { Status(deviceId, status) });

            Device device = await Update(deviceId, status);

            // The colour is passed by name and read through reflection because attribute arguments
            // must be constants, and a Color struct is not one.
            Assert.Equal(typeof(Colors).GetProperty(colour).GetValue(null), device.StatusColour.Color);
        }

        [Fact]
        public async Task GalleryDeviceReadsItsFactorySensorAndOwnStatus()
        {
            // No reading is served for device 4, so the expected 42 can only come from sensor 1,
            // while the off status comes from device 4's own entry.
            _server.Serve(new[] { Reading(1, 42) }, new[] { Status(1, "on"), Status(4, "off") });

            Device device = await Update(4, "off");

            Assert.Equal((4, 42, "off"), (device.Id, device.LatestReading.reading, device.LatestStatus.status));
        }

        [Fact]
        public async Task FailuresGiveFallbackValues()
        {
            // Nothing listens on port 1. The expected result is reading 999, the passed-in status
            // "err" kept as is, and DarkOrange.
            Device noServer = await DataServices.UpdateDevice("http://localhost:1", 1, new RichTextBlock(), "err", new MediaElement(), false);
            Assert.Equal((999, "err", Colors.DarkOrange), (noServer.LatestReading.reading, noServer.LatestStatus.status, noServer.StatusColour.Color));

            // A non-numeric reading also gives 999, while the status is still read from the
            // server.
            _server.Serve(new[] { Reading(1, "high") }, new[] { Status(1, "on") });
            Device badReading = await Update(1, "on");
            Assert.Equal((999, "on"), (badReading.LatestReading.reading, badReading.LatestStatus.status));
        }

        [Fact]
        public async Task LogDataPutsOneParagraphOnTop()
        {
            _server.Serve(new[] { Reading(1, 42) }, new[] { Status(1, "on") });
            var earlier = new Paragraph();
            var logs = new RichTextBlock();
            // An existing paragraph shows where UpdateDevice puts new ones.
            logs.Blocks.Add(earlier);

            // With logging off, the log must stay unchanged.
            await DataServices.UpdateDevice(_server.Url, 1, logs, "on", new MediaElement(), false);
            Assert.Equal(new Block[] { earlier }, logs.Blocks);

            await DataServices.UpdateDevice(_server.Url, 1, logs, "on", new MediaElement(), true);
            // With logging on, exactly one paragraph is inserted at index 0, ahead of the earlier
            // one.
            Assert.Equal(new Block[] { logs.Blocks[0], earlier }, logs.Blocks);
            string line = string.Concat(((Paragraph)logs.Blocks[0]).Inlines.Cast<Run>().Select(run => run.Text));
            // Fields are joined by " | ": device name, reading id, reading and status, then more
            // text that Contains leaves unchecked.
            Assert.Contains("factory1 | 7 | 42 | on | ", line);
        }

        [Fact]
        public async Task StatusChangeIsSpoken()
        {
            _server.Serve(new[] { Reading(1, 42) }, new[] { Status(1, "on") });
            var played = new StringWriter();
            // This redirects console output for the whole test process, so the stub MediaElement's
            // Play line lands in played.
            Console.SetOut(played);

            await Update(1, "on");
            // The served status matches the current one, so nothing is spoken.
            Assert.Equal("", played.ToString());

            // Passing off while the server says on counts as a change. Playback may come later, so
            // the test polls up to 100 times at 100 ms, about 10 seconds.
            await Update(1, "off");
            for (int wait = 0; wait < 100 && played.ToString() == ""; wait++)
                await Task.Delay(100);
            // A non-zero byte count shows that espeak-ng produced audio.
            Assert.Matches(@"^Playing audio/wav, [1-9]\d* bytes", played.ToString());
        }

        private static Process StartDashboard(string dataHome, bool speechFails, params string[] args)
        {
            // Runs the built dashboard assembly that was copied next to the test assembly.
            var start = new ProcessStartInfo("dotnet", args.Prepend(Path.Combine(AppContext.BaseDirectory, "EyesAndEars.UWP.dll"))) { RedirectStandardOutput = true };
            start.Environment["XDG_DATA_HOME"] = dataHome;
            if (speechFails)
                start.Environment["PATH"] = "";
            return Process.Start(start);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public async Task DashboardNeedsUrlThenPollsAndLogsEachDevice(bool speechFails)
        {
            _server.Serve(new[] { Reading(1, 42), Reading(2, 20) }, new[] { Status(1, "on"), Status(2, "on"), Status(4, "off"), Status(5, "on") });
            string dataHome = Directory.CreateTempSubdirectory().FullName;
            // The first run, with no arguments and an empty data folder, has no stored URL and
            // must exit with 1.
            using (Process noUrl = StartDashboard(dataHome, speechFails))
            {
                await noUrl.WaitForExitAsync();
                Assert.Equal(1, noUrl.ExitCode);
            }

            var lines = new List<string>();
            // The second run uses the same data folder, saves the server URL and turns logging on.
            using (Process dashboard = StartDashboard(dataHome, speechFails, _server.Url, "--log"))
            using (var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(60)))
            {
                try
                {
                    // The run reads until gallery2's log line, the last of a pass, or until the
                    // 60-second token cancels ReadLineAsync.
                    while (!lines.Any(line => line.Contains("| gallery2 |")))
                        lines.Add(await dashboard.StandardOutput.ReadLineAsync(timeout.Token));
                }
                finally
                {
                    // The dashboard loops forever, so it is killed whether the read succeeded or
                    // timed out.
                    dashboard.Kill();
                }
            }

            // Expected colours: device 1 reads 42 while on, giving DarkSeaGreen; device 2 reads
            // 20, giving LightSeaGreen; device 4 shows sensor 1's 42 while off, giving DarkRed;
            // device 5 shows sensor 2's 20.
            Assert.Equal(new[] { "1 42 on #FF8FBC8F", "2 20 on #FF20B2AA", "4 42 off #FF8B0000", "5 20 on #FF20B2AA" }, lines.Where(line => line.Contains(" #")));
            // The second " | " field is the device name. The lines come oldest first because
            // Program reverses each pass's paragraphs.
            Assert.Equal(new[] { "factory1", "factory2", "gallery1", "gallery2" }, lines.Where(line => line.Contains(" | ")).Select(line => line.Split(" | ")[1]));
        }
    }
}

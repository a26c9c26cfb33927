/*
 * A console dashboard that stores a readings-server URL given on the command line, reads the
 * stored URL back and exits with 1 if there is none. Otherwise, every 5 seconds it refreshes
 * devices 1, 2, 4 and 5 through DataServices.UpdateDevice. Each device's previous status is passed
 * into its next update. For each pass it prints the time, each device's reading, status and
 * colour, and the log paragraphs that pass added.
 */
using EyesAndEars.UWP.Models;
using EyesAndEars.UWP.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Documents;

namespace EyesAndEars.UWP
{
    public static class Program
    {
        public static async Task<int> Main(string[] args)
        {
            bool logOn = args.Contains("--log");
            string given = args.FirstOrDefault(arg => arg != "--log");
            if (given != null)
                await DataServices.SaveBaseURLAsync(given);
            string url = await DataServices.GetBaseURLAsync();
            if (url == "")
            {
                Console.WriteLine("Pass the readings server's URL: dotnet run --project src -- http://127.0.0.1:5000 [--log]");
                return 1;
            }

            var log = new RichTextBlock();
            var speaker = new MediaElement();
            // Each device starts as the value CreateFallBackDevice gives for its id, so the first
            // pass already has a LatestStatus to pass in.
            Device[] devices = new[] { 1, 2, 4, 5 }.Select(DataServices.CreateFallBackDevice).ToArray();
            while (true)
            {
                Console.WriteLine(DataServices.GetCurrentTime());
                // The block count is taken before the pass so that only paragraphs added during
                // this pass are printed below.
                int logged = log.Blocks.Count;
                for (int i = 0; i < devices.Length; i++)
                {
                    devices[i] = await DataServices.UpdateDevice(url, devices[i].Id, log, devices[i].LatestStatus.status, speaker, logOn);
                    Console.WriteLine($"{devices[i].Id} {devices[i].LatestReading.reading} {devices[i].LatestStatus.status} {devices[i].StatusColour.Color}");
                }
                // UpdateDevice inserts new paragraphs at index 0, so this pass's paragraphs are
                // the first Count - logged blocks, newest first. For example, 10 blocks before and
                // 14 after gives Take(4), and Reverse prints them in device order.
                foreach (Paragraph paragraph in log.Blocks.Take(log.Blocks.Count - logged).Reverse())
                    Console.WriteLine(string.Concat(paragraph.Inlines.Cast<Run>().Select(run => run.Text)));
                await Task.Delay(5000);
            }
        }
    }
}

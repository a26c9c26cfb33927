/*
 * Runs the ReadingsApi stub as a child dotnet process and lets tests change what it serves. The
 * constructor starts it on a free port and blocks until its startup output names the address,
 * which becomes Url. Serve rewrites the JSON data file, which the server rereads on every request,
 * so changes apply without a restart. Dispose kills the process and deletes the file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

namespace EyesAndEars.UWP.Tests
{
    public sealed class ReadingsServer : IDisposable
    {
        private readonly string _dataFile = Path.GetTempFileName();
        private readonly Process _process;

        public ReadingsServer()
        {
            // Port 0 lets the system choose a free port, so the real address is only known from
            // the server's startup output.
            string[] args = { Path.Combine(AppContext.BaseDirectory, "ReadingsApi.dll"), "--data", _dataFile, "--urls", "http://127.0.0.1:0" };
            var listening = new TaskCompletionSource<string>();
            _process = Process.Start(new ProcessStartInfo("dotnet", args) { RedirectStandardOutput = true });
            _process.OutputDataReceived += (sender, line) =>
            {
                if (line.Data != null && line.Data.Contains("Now listening on: "))
                    listening.TrySetResult(line.Data.Substring(line.Data.IndexOf("http")));
            };
            _process.BeginOutputReadLine();
            // Blocks the constructor; if no address appears within 60 seconds, Result throws an
            // AggregateException wrapping the timeout.
            Url = listening.Task.WaitAsync(TimeSpan.FromSeconds(60)).Result;
        }

        public string Url { get; }

        public void Serve(object[] readings, object[] status)
        {
            // Writes {"readings":[...],"status":[...]}, the two list names the server's Latest
            // looks up.
            File.WriteAllText(_dataFile, JsonSerializer.Serialize(new { readings, status }));
        }

        public void Dispose()
        {
            _process.Kill();
            File.Delete(_dataFile);
        }
    }
}

/*
 * Checks two DataServices helpers. The stored base URL must read as empty until it is saved and
 * then return the saved value, and GetCurrentTime must give the local short time.
 */
using EyesAndEars.UWP.Services;
using System;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace EyesAndEars.UWP.Tests
{
    public class DataServicesTests
    {
        [Fact]
        public async Task BaseUrlIsEmptyUntilSavedThenReadBack()
        {
            // Points the stub app storage at a fresh temporary directory, so no earlier saved URL
            // can make the first read non-empty.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory().FullName);

            Assert.Equal("", await DataServices.GetBaseURLAsync());
            await DataServices.SaveBaseURLAsync("http://127.0.0.1:5000");
            Assert.Equal("http://127.0.0.1:5000", await DataServices.GetBaseURLAsync());
        }

        [Fact]
        public void CurrentTimeIsLocalShortTime()
        {
            string before = DateTime.Now.ToShortTimeString();
            string time = DataServices.GetCurrentTime();
            // The minute may roll over between the calls, so the time read either before or after
            // is accepted.
            Assert.Contains(time, new[] { before, DateTime.Now.ToShortTimeString() });
        }
    }
}

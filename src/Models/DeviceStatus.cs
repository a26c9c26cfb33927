/*
 * Status record filled from the status API's JSON by exact, case-sensitive name matching.
 */
using System;

namespace EyesAndEars.UWP.Models
{
    public sealed class DeviceStatus
    {
        public int id { get; set; }
        public string status { get; set; }
        public DateTime time { get; set; }
    }
}

/*
 * Light reading record filled from the readings API's JSON; reading 999 marks a failed fetch or
 * parse.
 */
using System;

namespace EyesAndEars.UWP.Models
{
    public sealed class LightReading
    {
        public int id { get; set; }
        public int reading { get; set; }
        public DateTime time { get; set; }
    }
}

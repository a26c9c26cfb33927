/*
 * Bundles one device's id, its latest light reading and status, and the brush used to colour it;
 * DataServices builds these in UpdateDevice and CreateFallBackDevice.
 */
using Windows.UI.Xaml.Media;

namespace EyesAndEars.UWP.Models
{
    public sealed class Device
    {
        public int Id { get; set; }
        public LightReading LatestReading { get; set; }
        public DeviceStatus LatestStatus { get; set; }
        public SolidColorBrush StatusColour { get; set; }

        public Device() { }

        public Device(int id, LightReading reading, DeviceStatus status, SolidColorBrush colour)
        {
            Id = id;
            LatestReading = reading;
            LatestStatus = status;
            StatusColour = colour;
        }
    }
}

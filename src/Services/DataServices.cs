/*
 * Fetches one device's latest light reading and status from a web API, turns them into a Device
 * with a colour, optionally logs it and speaks status changes, and keeps the API base address in a
 * local file. UpdateDevice drives the path: it maps the id, fetches both JSON documents through
 * WebServices, deserializes them, picks a brush, then logs and notifies. Every failure is caught
 * and written to Debug output, so callers always get a Device back.
 */
using EyesAndEars.UWP.Models;
using System;
using System.Diagnostics;
using System.Text.Json;
using System.Threading.Tasks;
using Windows.Media.SpeechSynthesis;
using Windows.Storage;
using Windows.UI;
using Windows.UI.Text;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Documents;
using Windows.UI.Xaml.Media;

namespace EyesAndEars.UWP.Services
{
    public static class DataServices
    {
        /// <summary>
        /// One synthesizer is shared by every call to NotifyAnyStatusChanges rather than created
        /// per status change.
        /// </summary>
        private static SpeechSynthesizer _synth = new SpeechSynthesizer();

        public static string GetCurrentTime()
        {
            TimeZoneInfo localZone = TimeZoneInfo.Local;
            // The target zone is looked up by the local zone's own Id, so the time stays local;
            // the result uses the current culture's short time pattern.
            TimeZoneInfo targetZone = TimeZoneInfo.FindSystemTimeZoneById(localZone.Id);
            DateTime localTime = TimeZoneInfo.ConvertTime(DateTime.Now, TimeZoneInfo.Local, targetZone);
            return localTime.ToShortTimeString();
        }

        public static async Task<Device> UpdateDevice
        (
            string url,
            int deviceId,
            RichTextBlock logs,
            string currentStatus,
            MediaElement audioUpdater,
            bool logData
        )
        {
            try
            {
                // The reading endpoint takes the mapped id while the status endpoint takes the
                // original one; for device 5 this fetches the readings of device 2 but the status
                // of device 5.
                int id = MapGalleryDeviceToFactoryDevice(deviceId);
                string readingAPI = $"{url}/api/readings/latest/{id}";
                string statusAPI = $"{url}/api/status/latest/{deviceId}";

                string readingJSON = await WebServices.GetJSON(readingAPI);
                string statusJSON = await WebServices.GetJSON(statusAPI);

                LightReading reading = MapToLightReading(readingJSON);   
                DeviceStatus status = MapToDeviceStatus(statusJSON);
                // A status that failed to parse is "err", which is not "on", so it is coloured
                // dark red here, unlike the dark orange of the fall-back device.
                SolidColorBrush colour = UpdateStatusColour(deviceId, status.status, reading.reading);

                Device dev = new Device(deviceId, reading, status, colour);

                if (logData)
                    LogUpdate(logs, dev);

                // This call is not awaited, so the device is returned while speech may still be
                // synthesizing.
                NotifyAnyStatusChanges(currentStatus, dev, audioUpdater);

                return dev;
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
                return CreateFallBackDevice(deviceId);
            }
        }

        private static async void NotifyAnyStatusChanges(string currentStatus, Device dev, MediaElement audioUpdater)
        {
            try
            {
                // Speech plays only when the status differs from the caller's currentStatus; a
                // null currentStatus throws here and is caught, so nothing is spoken.
                if (!currentStatus.Equals(dev.LatestStatus.status, StringComparison.InvariantCulture))
                {
                    // The spoken text is the device name followed by the status, for example
                    // "factory1 off".
                    var synthStream = await _synth.SynthesizeTextToStreamAsync(TranslateDeviceIdToDeviceName(dev) + " " + dev.LatestStatus.status);
                    audioUpdater.SetSource(synthStream, synthStream.ContentType);
                    audioUpdater.Play();
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Ids 1, 2 and 4 have their own names; every other id, including 3 and 5, is named
        /// "gallery2".
        /// </summary>
        private static string TranslateDeviceIdToDeviceName(Device dev)
        {
            if (dev.Id == 1)
                return "factory1";
            if (dev.Id == 2)
                return "factory2";
            if (dev.Id == 4)
                return "gallery1";
            return "gallery2";
        }

        private static void LogUpdate(RichTextBlock logs, Device dev)
        {
            Paragraph logLine = new Paragraph();

            var timeRun = new Run { Text = $"{DateTime.Now} | ", FontWeight = FontWeights.Bold };
            var nameRun = new Run { Text = $"{TranslateDeviceIdToDeviceName(dev)}", Foreground = dev.StatusColour, FontWeight = FontWeights.Bold };
            // The line reads local time, name, reading id, reading value, status and reading time,
            // separated by bars, with the name and reading parts in the status colour.
            var readingRun = new Run { Text = $" | {dev.LatestReading.id} | {dev.LatestReading.reading} | " + $"{dev.LatestStatus.status} | {dev.LatestReading.time}", Foreground = dev.StatusColour };

            logLine.Inlines.Add(timeRun);
            logLine.Inlines.Add(nameRun);
            logLine.Inlines.Add(readingRun);

            // Inserting at index 0 keeps the newest line at the top of the log.
            logs.Blocks.Insert(0, logLine);
        }

        /// <summary>
        /// Colours by status first: anything other than "on" (in any case) is dark red. For "on",
        /// device 1 is light sea green for readings 1 to 39 and dark sea green above; device 2
        /// splits at 48, so 48 is light and 49 dark. Readings of zero or below, and every other
        /// device, get light sea green.
        /// </summary>
        private static SolidColorBrush UpdateStatusColour(int device, string status, int reading)
        {
            try
            {
                if (status.Equals("on", StringComparison.OrdinalIgnoreCase))
                {
                    if (device == 1 || device == 2)
                    {
                        if (device == 1)
                        {
                            if (reading > 0 && reading <= 39)
                            {
                                return new SolidColorBrush(Colors.LightSeaGreen);

                            }
                            else if (reading > 38)
                            {
                                return new SolidColorBrush(Colors.DarkSeaGreen);
                            }
                        }
                        else if (device == 2)
                        {
                            if (reading > 0 && reading <= 48)
                            {
                                return new SolidColorBrush(Colors.LightSeaGreen);

                            }
                            else if (reading > 48)
                            {
                                return new SolidColorBrush(Colors.DarkSeaGreen);
                            }
                        }
                    }
                    return new SolidColorBrush(Colors.LightSeaGreen);
                }
                else
                {
                    return new SolidColorBrush(Colors.DarkRed);
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
                //String will be null if an error occurs...
                return new SolidColorBrush(Colors.DarkOrange);
            }
        }

        /// <summary>
        /// Ids 4, 5 and 6 map to 1, 2 and 3; ids up to 3, zero and negatives included, pass through
        /// unchanged, and ids above 6 become 0.
        /// </summary>
        private static int MapGalleryDeviceToFactoryDevice(int deviceId)
        {
            int mappedDeviceId = 0;
            if (deviceId > 3)
            {
                switch (deviceId)
                {
                    case 4: mappedDeviceId = 1; break;
                    case 5: mappedDeviceId = 2; break;
                    case 6: mappedDeviceId = 3; break;
                }
            }
            else
            {
                mappedDeviceId = deviceId;
            }
            return mappedDeviceId;
        }

        private static LightReading MapToLightReading(string json)
        {
            try
            {
                // JSON keys must match the lower-case property names exactly, since default
                // options compare names case-sensitively; keys that don't match leave the property
                // at its default.
                return JsonSerializer.Deserialize<LightReading>(json);
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
                return CreateDefaultLightReading();
            }
        }

        private static DeviceStatus MapToDeviceStatus(string json)
        {
            try
            {
                return JsonSerializer.Deserialize<DeviceStatus>(json);
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
                return CreateDefaultDeviceStatus();
            }
        }

        /// <summary>
        /// Built when UpdateDevice fails anywhere; reading 999 and status "err" are the same marker
        /// values the default factories below use, with dark orange set directly.
        /// </summary>
        public static Device CreateFallBackDevice(int deviceId)
        {
            LightReading reading = new LightReading
            {
                id = 0,
                reading = 999,
                time = DateTime.Now
            };

            DeviceStatus status = new DeviceStatus
            {
                id = 0,
                status = "err",
                time = DateTime.Now
            };

            SolidColorBrush colour = new SolidColorBrush(Colors.DarkOrange);

            return new Device(deviceId, reading, status, colour);
        }

        private static LightReading CreateDefaultLightReading()
        {
            return new LightReading
            {
                id = 0,
                reading = 999,
                time = DateTime.Now
            };
        }

        private static DeviceStatus CreateDefaultDeviceStatus()
        {
            return new DeviceStatus
            {
                id = 0,
                status = "err",
                time = DateTime.Now
            };
        }

        public async static Task SaveBaseURLAsync(string contents)
        {
            //Save URL on device
            try
            {
                StorageFolder folder = ApplicationData.Current.LocalFolder;
                // ReplaceExisting overwrites any earlier address, so only the last saved URL is
                // kept; errors are only logged, so a failed save is silent to the caller.
                StorageFile file = await folder.CreateFileAsync("baseURL.txt", CreationCollisionOption.ReplaceExisting);
                await FileIO.WriteTextAsync(file, contents);
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
            }
        }

        public async static Task<string> GetBaseURLAsync()
        {
            //Attempt to read URL from device
            try
            {
                StorageFolder folder = ApplicationData.Current.LocalFolder;
                // GetFileAsync throws if the file was never saved, which lands in the catch and
                // returns an empty string.
                StorageFile file = await folder.GetFileAsync("baseURL.txt");
                return await FileIO.ReadTextAsync(file);
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
                return "";
            }
        }
    }
}

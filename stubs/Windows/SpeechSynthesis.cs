// Stand-in for the UWP platform's speech synthesis (Windows.Media.SpeechSynthesis): hands the text on to espeak-ng.
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;

namespace Windows.Media.SpeechSynthesis
{
    public sealed class SpeechSynthesisStream : MemoryStream
    {
        public SpeechSynthesisStream(byte[] wav) : base(wav)
        {
        }

        public string ContentType => "audio/wav";
    }

    public sealed class SpeechSynthesizer
    {
        public async Task<SpeechSynthesisStream> SynthesizeTextToStreamAsync(string text)
        {
            // Unlike the platform synthesizer, this starts espeak-ng from PATH, so Process.Start
            // throws when it cannot be found.
            using (Process espeak = Process.Start(new ProcessStartInfo("espeak-ng", new[] { "--stdout", text }) { RedirectStandardOutput = true }))
            {
                var wav = new MemoryStream();
                await espeak.StandardOutput.BaseStream.CopyToAsync(wav);
                await espeak.WaitForExitAsync();
                return new SpeechSynthesisStream(wav.ToArray());
            }
        }
    }
}

// Stand-in for FenriTia.Media.AudioUtils (the maker's audio library): MP3 encoding hands on to
// Debian's lame.
using System;
using System.Diagnostics;
using System.Globalization;

namespace FenriTia.Media
{
    public class AudioUtils
    {
        /// <summary>Encodes a WAV file as MP3 at the bit rate (kbit/s), waiting at most timeoutSeconds.</summary>
        public void WaveToMP3(string wavFile, string mp3File, int bitRate, int timeoutSeconds)
        {
            var start = new ProcessStartInfo("lame", string.Format(CultureInfo.InvariantCulture, "--quiet -b {0} \"{1}\" \"{2}\"", bitRate, wavFile, mp3File))
            {
                UseShellExecute = false,
                RedirectStandardError = true
            };
            using (var lame = Process.Start(start))
            {
                string errors = lame.StandardError.ReadToEnd();
                if (!lame.WaitForExit(timeoutSeconds * 1000))
                {
                    lame.Kill();
                    throw new TimeoutException("lame did not finish encoding " + wavFile);
                }
                if (lame.ExitCode != 0)
                    throw new InvalidOperationException("lame could not encode " + wavFile + ": " + errors);
            }
        }
    }
}

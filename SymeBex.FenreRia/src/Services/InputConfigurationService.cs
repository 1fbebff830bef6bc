/*
 * Builds, on a background thread, one capture card description per usable video device, listing
 * each of its video inputs with the formats it offers. A device is used when its name contains an
 * entry of InputDetectionService.ValidCaptureDevices (ignoring case), does not contain magewell,
 * and can be selected on the shared source. StartAsync runs the scan once and then closes that
 * source. Configurations exposes the results.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SoldeNia.Core.Models;
using SymeBex.FenreRia.Models;
using SymeBex.FenreRia.Extensions;
using System.Linq;
using System.Text.RegularExpressions;
using SymeBex.Helpers;

namespace SymeBex.FenreRia.Services
{
    public class InputConfigurationService
    {
        private readonly List<CaptureCardDescription> configurations = new();
        private readonly FenreRiaSource livesource = new();

        public IEnumerable<CaptureCardDescription> Configurations => configurations;

        public async Task StartAsync() => await Task.Run(() =>
        {
            FillInputDevices();

            livesource.ObjectClose();
        });

        private void FillInputDevices()
        {
            livesource.DeviceGetCount(0, "video", out int inputCount);

            for (int index = 0; index < inputCount; index++)
            {
                string devName = "";
                string devPath = "";
                livesource.DeviceGetByIndex(0, "video", index, ref devName, ref devPath);
                if (!InputDetectionService.ValidCaptureDevices.Any(v => devName.Contains(v, System.StringComparison.OrdinalIgnoreCase)) || devName.ToLower().Contains("magewell"))
                {
                    continue;
                }

                try
                {
                    // A device that throws on selection is skipped and gets no description.
                    livesource.DeviceSet("video", devName, "");
                }
                catch
                {
                    continue;
                }

                livesource.PropsSet("object::on_frame.data", "true");

                IEnumerable<string> inputs = livesource.GetVideoInputs();
                Dictionary<string, IEnumerable<string>> formats = new();
                foreach (string input in inputs)
                {
                    livesource.InputSet(input);
                    var inputformats = livesource.GetVideoFormats();
                    List<string> goodFormats = new();
                    string regex = @"\d+x\d+@\d+\.\d+\w .+";
                    foreach (var format in inputformats)
                    {
                        var match = Regex.Match(format, regex);
                        // The match runs from the size to the end of the string, so a format whose
                        // matched text already lies inside a kept one is skipped as a repeat.
                        if (match.Success && !goodFormats.Any(f => f.Contains(match.Value)))
                        {
                            goodFormats.Add(format);
                        }
                    }
                    // At most the first 100 kept formats are stored for each input.
                    formats.Add(input, goodFormats.Take(100));
                }

                configurations.Add(new CaptureCardDescription(devName, formats));
            }
        }
    }
}

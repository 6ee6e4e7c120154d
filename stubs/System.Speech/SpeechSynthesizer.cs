// Stand-in for the Windows speech engine (System.Speech.Synthesis), which this machine lacks:
// only the members TTSWrapper calls, handing the real work to espeak-ng, started as a process.
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace System.Speech.Synthesis {
    public class VoiceInfo {
        public string Name { get; init; }
        public string Description { get; init; }
        public string Gender { get; init; }
        public string Age { get; init; }
        public string Culture { get; init; }
    }

    public class InstalledVoice {
        public VoiceInfo VoiceInfo { get; init; }
    }

    public class SpeechSynthesizer : IDisposable {
        private string voice;
        private string file;

        public List<InstalledVoice> GetInstalledVoices() {
            var voices = new List<InstalledVoice>();
            string[] lines = espeak("--voices").Split('\n', StringSplitOptions.RemoveEmptyEntries);
            // After the header: Pty, Language, Age/Gender, VoiceName (spaces as '_'), File, other languages.
            for (int i = 1; i < lines.Length; i++) {
                string[] column = lines[i].Split(' ', StringSplitOptions.RemoveEmptyEntries);
                string[] ageGender = column[2].Split('/');
                voices.Add(new InstalledVoice { VoiceInfo = new VoiceInfo {
                    Name = column[3].Replace('_', ' '),
                    Description = column[4],
                    Gender = ageGender[1] switch { "M" => "Male", "F" => "Female", _ => "NotSet" },
                    Age = ageGender[0],
                    Culture = column[1] } });
            }
            return voices;
        }

        public void SelectVoice(string name) {
            voice = name;
        }

        public void SetOutputToWaveFile(string path) {
            // Created here so that an unwritable path throws: espeak-ng exits 0 when it cannot write.
            File.Create(path).Dispose();
            file = path;
        }

        // Returns when espeak-ng has exited, so the audio has ended; without a file it plays on the sound card.
        public void Speak(string text) {
            var args = new List<string>();
            if (voice != null) {
                args.AddRange(new[] { "-v", voice });
            }
            if (file != null) {
                args.AddRange(new[] { "-w", file });
            }
            // "--" keeps a text that starts with '-' from being read as an option.
            args.AddRange(new[] { "--", text });
            espeak(args.ToArray());
        }

        // Nothing to release: espeak-ng has closed the wave file when Speak returns.
        public void Dispose() {
        }

        // espeak-ng's own output is read here, so none of it lands among the caller's stdout lines.
        private static string espeak(params string[] args) {
            var start = new ProcessStartInfo("espeak-ng") { RedirectStandardOutput = true, RedirectStandardError = true };
            foreach (string arg in args) {
                start.ArgumentList.Add(arg);
            }
            using Process process = Process.Start(start);
            // stderr is read alongside stdout, so neither pipe can fill up and block espeak-ng.
            var error = process.StandardError.ReadToEndAsync();
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            if (process.ExitCode != 0) {
                throw new InvalidOperationException("espeak-ng: " + error.Result);
            }
            return output;
        }
    }
}

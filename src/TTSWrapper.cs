/*
 * Bridges a command line to System.Speech: the first argument picks a command, and each command
 * prints a marker line, its data and, for speech, a closing DONE line to standard output. Main
 * dispatches to three helpers that each create their own SpeechSynthesizer, so no state is shared
 * between commands. Exceptions from these helpers are caught in Main and printed as text, so
 * failures reach a caller as ERROR output rather than as an unhandled exception.
 */
using System;
using System.Speech.Synthesis;


namespace Crosstales.RTVoice.TTSWrapper {
    public class TTSWrapper {

       /// <summary>
       /// Printed alone by --version and as the first line of --help.
       /// </summary>
       private const string nameAndVersion = "RTVoiceTTSWrapper - 1.3.0";


       public static void Main(string[] args) {
            if (args.Length == 0) {
                Console.WriteLine("ERROR: No arguments! Use '--help' as argument to see more details.");
            }
            else {
                // Commands are compared with ==, so matching is case-sensitive and, for example,
                // "--Speak" falls through to the unknown-command branch.
                string action =  args[0];
                if (action == "--voices") {
                    try {
                        voices(args);
                    }
                    catch (Exception ex) {
                        // Concatenating the exception uses its ToString, so the type, message and
                        // stack trace follow "ERROR: " and may span several lines.
                        Console.WriteLine("ERROR: " + ex);
                    }
                }
                else if (action == "--speak") {
                    try {
                        speak(args);
                    }
                    catch (Exception ex) {
                        Console.WriteLine("ERROR: " + ex);
                    }
                }
                else if (action == "--speakToFile") {
                    try {
                        speakToFile(args);
                    }
                    catch (Exception ex) {
                        Console.WriteLine("ERROR: " + ex);
                    }

                }
                else if (action == "--version") {
                    Console.WriteLine(nameAndVersion);
                }
                else if (action == "--help") {
                    Console.WriteLine(nameAndVersion);
                    Console.WriteLine(" ");
                    Console.WriteLine("Arguments:");
                    Console.WriteLine("----------");
                    Console.WriteLine("--voices                                 Returns all available voices.");
                    Console.WriteLine("--speak [text] [voice]                   Speaks a text with an optional voice.");
                    Console.WriteLine("--speakToFile [text] [fileName] [voice]  Speaks a text to a file with an optional voice.");
                    Console.WriteLine("--version                                Version of this application.");
                    Console.WriteLine("--help                                   This information.");
                    Console.WriteLine(" ");
                    Console.WriteLine("Visit 'www.voicetools.example' for more details.");
                }
                else {
                    Console.WriteLine("ERROR - Unknown command: " + action);
                }
            }
        }


       private static void voices(string[] args) {
            if (args.Length < 1) {
                Console.WriteLine("ERROR: Not enough arguments!");
            }
            else {
               Console.WriteLine("@VOICES");

               SpeechSynthesizer synth = new SpeechSynthesizer();
               var allVoices = synth.GetInstalledVoices();
               // The count comes before the voice blocks so a reader knows how many five-line
               // blocks to consume.
               Console.WriteLine(allVoices.Count);
               foreach (InstalledVoice sv in allVoices) {
                     Console.WriteLine(sv.VoiceInfo.Name);
                     Console.WriteLine(sv.VoiceInfo.Description);
                     Console.WriteLine(sv.VoiceInfo.Gender);
                     Console.WriteLine(sv.VoiceInfo.Age);
                     Console.WriteLine(sv.VoiceInfo.Culture);
               }
            }
        }

        private static void speak(string[] args) {
             if (args.Length < 2) {
                Console.WriteLine("ERROR: Not enough arguments!");
            }
            else {
                Console.WriteLine("@SPEAK");
                string textData = args[1];
                // A missing third argument becomes an empty string, which skips voice selection
                // and keeps the synthesizer's default voice.
                string voice =  args.Length > 2 ? args[2] : string.Empty;

                SpeechSynthesizer synth = new SpeechSynthesizer();
                if (!string.IsNullOrEmpty(voice)) {
                     foreach (InstalledVoice sv in synth.GetInstalledVoices()) {
                         // The name must match an installed voice exactly, including case; an
                         // unmatched name leaves the default voice in place without any error.
                         if (sv.VoiceInfo.Name == voice) {
                           synth.SelectVoice(voice);
                           break;
                        }
                     }
                }

                // Speak is the synchronous call, so it returns only after playback ends and "DONE"
                // marks the end of the audio.
                synth.Speak(textData);
                Console.WriteLine("DONE");
            }
        }

       /// <summary>
       /// Expects args[1] as the text, args[2] as the output path and an optional args[3] as the
       /// voice name, chosen the same way as in speak.
       /// </summary>
       private static void speakToFile(string[] args) {
            if (args.Length < 3) {
                Console.WriteLine("ERROR: Not enough arguments!");
            }
            else {
                Console.WriteLine("@SPEAKTOFILE");
                string textData = args[1];
                string file = args[2];
                string voice =  args.Length > 3 ? args[3] : string.Empty;

                SpeechSynthesizer synth = new SpeechSynthesizer();
                if (!string.IsNullOrEmpty(voice)) {
                     foreach (InstalledVoice sv in synth.GetInstalledVoices()) {
                         if (sv.VoiceInfo.Name == voice) {
                           synth.SelectVoice(voice);
                           break;
                        }
                     }
                }

                // Output is redirected before Speak so the audio is written as WAV data to the
                // file instead of playing aloud.
                synth.SetOutputToWaveFile(file);
                synth.Speak(textData);
                // Disposing closes the wave file, so it is complete and unlocked once "DONE" is read.
                synth.Dispose();
                Console.WriteLine("DONE");
                // The path is echoed after "DONE" so the caller gets the location of the finished
                // file.
                Console.WriteLine(file);
            }
        }
    }
}

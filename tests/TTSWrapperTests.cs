/*
 * Runs the wrapper's Main in-process with given arguments and checks the lines it writes to
 * Console.Out, which each call redirects into a fresh StringWriter. Most tests go through run,
 * which captures and splits the output; speakToFile adds a temporary wave file, checks the
 * three-line reply and returns the file's bytes. The checks cover the voice listing layout,
 * speaking, wave headers, version and help text, voice selection, and the one-line error replies.
 */
using System;
using System.IO;
using Xunit;

namespace Crosstales.RTVoice.TTSWrapper {
    // One class, so xunit runs these one after another: Console.Out is process-wide.
    public class TTSWrapperTests {

        private static string[] run(params string[] args) {
            var output = new StringWriter();
            Console.SetOut(output);
            TTSWrapper.Main(args);
            // Trimming the final newline first keeps an empty last element out, so
            // "@SPEAK\nDONE\n" gives exactly two lines.
            return output.ToString().TrimEnd('\n').Split('\n');
        }

        private static byte[] speakToFile(params string[] args) {
            string file = Path.GetTempFileName();
            // The temp path goes in as the third argument and any voice follows it, and the reply
            // must echo that path back as its last line.
            Assert.Equal(new[] { "@SPEAKTOFILE", "DONE", file }, run(["--speakToFile", args[0], file, .. args[1..]]));
            byte[] wave = File.ReadAllBytes(file);
            File.Delete(file);
            return wave;
        }

        [Fact]
        public void VoicesPrintsCountThenFiveLinesPerVoice() {
            string[] lines = run("--voices");
            Assert.Equal("@VOICES", lines[0]);
            Assert.True(int.Parse(lines[1]) > 0);
            // Two header lines (the tag and the count) plus five per voice, so a count of 3 means
            // 17 lines.
            Assert.Equal(2 + 5 * int.Parse(lines[1]), lines.Length);
            int name = Array.IndexOf(lines, "English (Great Britain)");
            Assert.Equal(new[] { "gmw/en", "Male", "--", "en-gb" }, lines[(name + 1)..(name + 5)]);
        }

        [Fact]
        public void SpeakPrintsDoneAfterSpeaking() {
            Assert.Equal(new[] { "@SPEAK", "DONE" }, run("--speak", "Hello there"));
        }

        [Fact]
        public void SpeakToFileWritesWave() {
            byte[] wave = speakToFile("Hello there");
            Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(wave, 0, 4));
            Assert.Equal("WAVE", System.Text.Encoding.ASCII.GetString(wave, 8, 4));
            // A wave header alone is far smaller, so this size shows that audio was written.
            Assert.True(wave.Length > 10000);
        }

        [Fact]
        public void VersionAndHelpPrintNameAndVersion() {
            Assert.Equal(new[] { "RTVoiceTTSWrapper - 1.3.0" }, run("--version"));
            string[] help = run("--help");
            Assert.Equal("RTVoiceTTSWrapper - 1.3.0", help[0]);
            Assert.Contains(help, line => line.StartsWith("--speakToFile [text] [fileName] [voice]"));
        }

        [Fact]
        public void NamedVoiceChangesAudioAndUnknownNameKeepsDefault() {
            byte[] standard = speakToFile("Hello there");
            Assert.NotEqual(standard, speakToFile("Hello there", "German"));
            // An unknown voice name gives the same bytes as no name at all.
            Assert.Equal(standard, speakToFile("Hello there", "No Such Voice"));
        }

        [Fact]
        public void TextStartingWithDashIsSpoken() {
            // The text starts with '-', so it must be spoken rather than taken as an option.
            Assert.True(speakToFile("-5 degrees").Length > 10000);
        }

        [Theory]
        [InlineData("ERROR: No arguments! Use '--help' as argument to see more details.")]
        [InlineData("ERROR - Unknown command: --speech", "--speech")]
        [InlineData("ERROR: Not enough arguments!", "--speak")]
        [InlineData("ERROR: Not enough arguments!", "--speakToFile", "Hello there")]
        public void BadArgumentsPrintOneErrorLine(string error, params string[] args) {
            Assert.Equal(new[] { error }, run(args));
        }

        [Fact]
        public void SpeakToFileIntoMissingFolderPrintsError() {
            string[] lines = run("--speakToFile", "Hello there", "/no/such/folder/out.wav");
            Assert.Equal("@SPEAKTOFILE", lines[0]);
            // The error line begins with the exception's full type name.
            Assert.StartsWith("ERROR: System.IO.DirectoryNotFoundException", lines[1]);
        }
    }
}

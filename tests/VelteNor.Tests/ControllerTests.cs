/*
 * Tests the controller's answers to requests other than searches: checking options, telling text
 * from binary files, exporting results in three formats, unsubscribing on dispose, and saving and
 * loading the configuration. Each request goes through the Engine's EventPublisher with an
 * event-args object that the test keeps, and the controller's answer is read back from that same
 * object. xUnit creates a new class instance for each test, so each test gets its own Engine and
 * folder, and Dispose removes them afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using VelteNor.Common.Types;
using VelteNor.Model;
using Xunit;

namespace VelteNor.Tests
{
    public class ControllerTests : IDisposable
    {
        private readonly Engine _engine = new Engine();

        public void Dispose()
        {
            _engine.Dispose();
        }

        /// <summary>
        /// The args object is returned after publishing, so the caller reads the Error and
        /// ErrorMessage that the controller's handler set on it; with no handler subscribed, Error
        /// keeps its initial value, which the dispose test relies on.
        /// </summary>
        private ValidateOptionsEventArgs Validate(string searchString, string searchPath, bool useRegEx = false, string includeMasks = null, string excludeMasks = null)
        {
            var e = new ValidateOptionsEventArgs { SearchString = searchString, SearchPath = searchPath, UseRegEx = useRegEx, IncludeMasks = includeMasks, ExcludeMasks = excludeMasks };
            _engine.Publisher.ValidateOptions(this, e);
            return e;
        }

        [Fact]
        public void ValidateOptionsReportsTheFirstError()
        {
            var root = _engine.Root;
            // A blank folder is checked before whether it exists, so a whitespace path gives
            // SearchFolderIsEmpty and not CannotFindSearchFolder.
            Assert.Equal(ValidationError.SearchFolderIsEmpty, Validate("x", " ").Error);
            Assert.Equal(ValidationError.CannotFindSearchFolder, Validate("x", Path.Combine(root, "missing")).Error);
            // The same unbalanced pattern "(x" fails only when UseRegEx is set; as plain text it
            // is accepted.
            var regex = Validate("(x", root, true);
            Assert.Equal(ValidationError.InvalidSearchString, regex.Error);
            Assert.False(string.IsNullOrEmpty(regex.ErrorMessage));
            Assert.Equal(ValidationError.NoError, Validate("(x", root).Error);
            // Both mask lists here hold a whitespace-only entry, but only InvalidIncludeMasks is
            // reported, so include masks are checked first.
            Assert.Equal(ValidationError.InvalidIncludeMasks, Validate("x", root, false, "*.txt; ;*.cs", "; ").Error);
            Assert.Equal(ValidationError.InvalidExcludeMasks, Validate("x", root, false, "*.txt", "*.bak; ").Error);
            // Truly empty entries, as in "*.txt;;", pass, while a whitespace-only entry such as
            // the one in "*.bak; " fails.
            Assert.Equal(ValidationError.NoError, Validate("x", root, true, "*.txt;;", "*.bak").Error);
        }

        [Fact]
        public void ValidateFileTellsTextFromBinaryFiles()
        {
            var text = _engine.Write("a.txt", "some text\r\nmore text\r\n");
            var binary = Path.Combine(_engine.Root, "b.txt");
            // 1024 bytes cycling through 0 to 19, all ASCII control characters, so the content
            // check must call the file binary despite its .txt extension.
            File.WriteAllBytes(binary, Enumerable.Range(0, 1024).Select(x => (byte)(x % 20)).ToArray());
            Func<string, bool> isText = path =>
            {
                var e = new ValidateFileEventArgs(path);
                _engine.Publisher.ValidateFile(this, e);
                return e.IsTextFile;
            };
            // A file may be checked before the first search.
            Assert.True(isText(text));

            _engine.Search(new StartSearchEventArgs { SearchString = "text" });
            Assert.True(isText(text));
            Assert.False(isText(binary));
            // A missing file is expected to count as not text, with no exception.
            Assert.False(isText(Path.Combine(_engine.Root, "missing.txt")));
        }

        [Fact]
        public void ExportResultsWritesEachFormat()
        {
            _engine.Write("a.txt", "x\n  <alpha> & alpha\n");
            _engine.Search(new StartSearchEventArgs { SearchString = "alpha" });
            var found = _engine.LinesFound.Single();
            // The second result has null lines, as a file listed without hits; each format is
            // expected to print only its name.
            var results = new[] { new SearchedResult(found.FileName, found.Lines), new SearchedResult("listed.txt", null) };
            Func<ResultsFileFormat, string> export = format =>
            {
                var file = Path.Combine(_engine.Root, "results." + format);
                _engine.Publisher.ExportResults(this, new ExportResultsEventArgs(format, file, "alpha", _engine.Root, results));
                return File.ReadAllText(file);
            };

            // In the text export the search string is on row 0 and the first file starts on row 3,
            // followed by its match count and one indented row per hit line.
            var text = export(ResultsFileFormat.Text).Split(Environment.NewLine);
            Assert.Equal("Search string : alpha", text[0]);
            Assert.Equal(found.FileName + " (2 matches)", text[3]);
            Assert.Equal("  Line 2     : <alpha> & alpha", text[4]);
            Assert.Equal("listed.txt", text[5]);

            var html = export(ResultsFileFormat.HTML);
            // The line content is HTML-escaped while each match is wrapped in <b>, so the escaping
            // must leave the inserted tags intact.
            Assert.Contains("Line 2 : </div>&lt;<b>alpha</b>&gt; &amp; <b>alpha</b>", html);
            Assert.Contains("<h6>listed.txt</h6>", html);

            var files = XElement.Parse(export(ResultsFileFormat.XML)).Element("Files").Elements("File").ToList();
            var line = files[0].Element("Lines").Element("Line");
            Assert.Equal("2", line.Attribute("Number").Value);
            Assert.Equal("  <alpha> & alpha", line.Element("Content").Value);
            // The match starts are 3 and 12, counted from zero; the XML Offset values are one
            // more, 4 and 13.
            Assert.Equal(new[] { "4", "13" }, line.Element("Locations").Elements().Select(x => x.Attribute("Offset").Value));
            Assert.Null(files[1].Element("Lines"));
        }

        [Fact]
        public void DisposeBeforeTheFirstSearchUnsubscribesTheController()
        {
            // Disposing before any search must still remove the controller's handlers: the later
            // blank-folder check gets no answer, and Error stays NoError instead of
            // SearchFolderIsEmpty.
            _engine.Controller.Dispose();

            Assert.Equal(ValidationError.NoError, Validate("x", " ").Error);
        }

        [Fact]
        public void ConfigurationSaveThenLoadKeepsTheSettings()
        {
            var saved = new Configuration { ExternalViewer = "viewer", ExternalViewerArgs = "%1 %3", TxtFilePercent = 7, LastSearchPath = "/src", WholeWord = true };
            saved.SearchStringHistory.Add("alpha");
            saved.ValidTextExtensions.Add("md");
            try
            {
                // Save writes to one file under the common application data folder that every run
                // shares, so the finally block deletes it even when an assertion fails.
                saved.Save();
                var loaded = new Configuration();
                loaded.Load();

                // Id must come back from the round trip along with the user settings.
                Assert.Equal(saved.Id, loaded.Id);
                Assert.Equal("viewer", loaded.ExternalViewer);
                Assert.Equal("%1 %3", loaded.ExternalViewerArgs);
                Assert.Equal(7, loaded.TxtFilePercent);
                Assert.Equal("/src", loaded.LastSearchPath);
                Assert.True(loaded.WholeWord);
                Assert.Equal(new[] { "alpha" }, loaded.SearchStringHistory);
                Assert.Equal(new[] { "md" }, loaded.ValidTextExtensions);
            }
            finally
            {
                var file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"VelteNor\Configuration.xml");
                File.Delete(file);
            }
        }
    }
}

/*
 * Runs real searches over files written into the Engine's folder and checks what the controller
 * reports: matching lines and offsets, filtering by masks and subfolders, the search options,
 * lists by file name only or of all text files, failures on paths that cannot be read, and
 * stopping or closing part way through. Most tests call Engine.Search, which publishes the request
 * and blocks until exactly one SearchCompleted arrives. The stop tests use Start instead, with
 * gates in event handlers that hold the search at a known point before it is stopped.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using VelteNor.Common.Types;
using Xunit;

namespace VelteNor.Tests
{
    public class SearchTests : IDisposable
    {
        private readonly Engine _engine = new Engine();

        public void Dispose()
        {
            _engine.Dispose();
        }

        /// <summary>
        /// The zero-based start of each match within its line.
        /// </summary>
        private static int[] Offsets(Line line)
        {
            return line.LineStats.Select(x => x.Offset).ToArray();
        }

        [Fact]
        public void TextSearchReportsTheMatchingLinesOfTheFilesThatFitTheMasks()
        {
            _engine.Write("a.txt", "one\nalpha beta alpha\nthree\n  ALPHA\n");
            _engine.Write("sub/b.md", "x alpha\n");
            _engine.Write("sub/none.txt", "nothing here\n");
            _engine.Write("c.log", "alpha\n");
            _engine.Write("skip.txt", "alpha\n");

            // Masks ignore case ("*.TXT" admits a.txt) and allow a space after ';'; c.log fits no
            // include mask and skip.txt is excluded, which leaves a.txt, sub/b.md and sub/none.txt
            // to search.
            var completed = _engine.Search(new StartSearchEventArgs { SearchString = "alpha", IncludeMasks = "*.TXT; *.md", ExcludeMasks = "skip*", SubFolders = true });

            var lines = _engine.Lines();
            Assert.Equal(new[] { "a.txt", "sub/b.md" }, lines.Keys.OrderBy(x => x));
            Assert.Equal(new[] { 2, 4 }, lines["a.txt"].Select(x => x.LineNumber));
            // "alpha beta " is 11 characters, so the second alpha starts at 11.
            Assert.Equal(new[] { 0, 11 }, Offsets(lines["a.txt"][0]));
            Assert.Equal("  ALPHA", lines["a.txt"][1].Content);
            // Content keeps the two leading spaces of "  ALPHA"; TrimmedLength 5 leaves them out.
            Assert.Equal(5, lines["a.txt"][1].TrimmedLength);
            Assert.Equal(new[] { 2 }, Offsets(lines["sub/b.md"][0]));
            // FilesFound holds the three files handed to the text search, none.txt included, each
            // with its own SearchIndex; completed.FilesFound counts only the 2 files that have
            // matches.
            Assert.Equal(3, _engine.FilesFound.Count);
            Assert.Equal(3, _engine.FilesFound.Select(x => x.SearchIndex).Distinct().Count());
            Assert.False(completed.OnlySearchedFiles);
            Assert.Equal(2, completed.FilesFound);
            Assert.Equal(4, completed.MatchesFound);
            Assert.Equal(1, _engine.FileSearchCompletedCount);
            Assert.Equal(2, _engine.TextSearchCompletedCount);

            // Without SubFolders and without an exclude mask, only files in the root count:
            // skip.txt now matches and sub/b.md is left out.
            _engine.Search(new StartSearchEventArgs { SearchString = "alpha", IncludeMasks = "*.txt;*.md", SubFolders = false });
            Assert.Equal(new[] { "a.txt", "skip.txt" }, _engine.Lines().Keys.OrderBy(x => x));
        }

        [Fact]
        public void TextSearchOptionsDecideWhatMatches()
        {
            _engine.Write("a.txt", "Cat cat concat cat.\n");
            Func<StartSearchEventArgs, int[]> offsets = e =>
            {
                _engine.Search(e);
                return Offsets(_engine.LinesFound.Single().Lines.Single());
            };

            // In "Cat cat concat cat." the plain matches start at 0, 4, 11 (inside concat) and 15.
            Assert.Equal(new[] { 0, 4, 11, 15 }, offsets(new StartSearchEventArgs { SearchString = "cat" }));
            Assert.Equal(new[] { 4, 11, 15 }, offsets(new StartSearchEventArgs { SearchString = "cat", CaseSensitive = true }));
            // WholeWord drops the match inside concat; the trailing '.' counts as a word boundary,
            // so 15 stays.
            Assert.Equal(new[] { 0, 4, 15 }, offsets(new StartSearchEventArgs { SearchString = "cat", WholeWord = true }));
            // Without UseRegEx the dot is literal, so only the final "cat." matches.
            Assert.Equal(new[] { 15 }, offsets(new StartSearchEventArgs { SearchString = "cat." }));
            Assert.Equal(new[] { 0, 15 }, offsets(new StartSearchEventArgs { SearchString = @"^Cat|cat\.$", UseRegEx = true, CaseSensitive = true }));
            // The second match of the last regex search is "cat.", 4 characters long.
            Assert.Equal(4, _engine.LinesFound.Single().Lines.Single().LineStats[1].Length);
        }

        [Fact]
        public void FileNameSearchListsTheFilesWithoutReadingThem()
        {
            _engine.Write("a.txt", "alpha");
            _engine.Write("b.bin", "alpha");
            _engine.Write("sub/c.txt", "");

            // A search string of one space makes this a search by file name: the files are listed
            // by mask, the empty sub/c.txt included, and none are read, so there are no LinesFound
            // or TextSearchCompleted events.
            var completed = _engine.Search(new StartSearchEventArgs { SearchString = " ", IncludeMasks = "*.txt", SubFolders = true });

            Assert.True(completed.OnlySearchedFiles);
            Assert.Equal(2, completed.FilesFound);
            Assert.Equal(new[] { "a.txt", "c.txt" }, _engine.FilesFound.Select(x => Path.GetFileName(x.FileName)).OrderBy(x => x));
            Assert.Empty(_engine.LinesFound);
            Assert.Equal(0, _engine.TextSearchCompletedCount);
        }

        [Fact]
        public void AllTextFilesListsFilesByTheirExtensionListsOrTheirContent()
        {
            // Listed extensions decide first: .txt admits a.txt despite its NUL bytes, .exe
            // rejects c.exe despite its text; .dat is on neither list, so content decides: b.dat
            // is text, and d.dat (bytes 0 to 31, all control characters) is not.
            _engine.Configuration.ValidTextExtensions.Add("txt");
            _engine.Configuration.InvalidTextExtensions.Add("exe");
            _engine.Write("a.txt", "\0\0\0\0 not text, but listed as txt");
            _engine.Write("b.dat", "plain text content\n");
            _engine.Write("c.exe", "plain text content\n");
            File.WriteAllBytes(Path.Combine(_engine.Root, "d.dat"), Enumerable.Range(0, 512).Select(x => (byte)(x % 32)).ToArray());

            _engine.Search(new StartSearchEventArgs { AllTextFiles = true });

            Assert.Equal(new[] { "a.txt", "b.dat" }, _engine.FilesFound.Select(x => Path.GetFileName(x.FileName)).OrderBy(x => x));
        }

        [Fact]
        public void UnreadableFoldersAndFilesAreReportedAndTheSearchGoesOn()
        {
            _engine.Write("a.txt", "hit\n");
            // A symbolic link whose target does not exist; the test expects one SearchFailed for
            // it while a.txt is still searched.
            File.CreateSymbolicLink(Path.Combine(_engine.Root, "gone.txt"), Path.Combine(_engine.Root, "missing.txt"));
            var failed = new System.Collections.Concurrent.ConcurrentQueue<string>();
            _engine.Publisher.OnSearchFailed += (s, e) => failed.Enqueue(Path.GetFileName(e.Path));

            var completed = _engine.Search(new StartSearchEventArgs { SearchString = "hit" });
            Assert.Equal(1, completed.FilesFound);
            Assert.Equal(new[] { "gone.txt" }, failed);

            // A missing search folder is also reported through SearchFailed, and the search still
            // completes.
            _engine.Search(new StartSearchEventArgs { SearchString = "hit", SearchFolder = Path.Combine(_engine.Root, "none") });
            Assert.Equal(new[] { "gone.txt", "none" }, failed);
        }

        [Fact]
        public void StopWhileWalkingFoldersCompletesOnceAndTheNextSearchRuns()
        {
            for (int i = 0; i < 30; i++)
            {
                _engine.Write("d" + i + "/f.txt", "hit\n");
            }
            int folders = 0;
            _engine.Publisher.OnFolderChanged += (s, e) =>
            {
                // Stops at the second folder entered, so fewer than 30 of the folders with a hit
                // are reported.
                if (Interlocked.Increment(ref folders) == 2) _engine.Publisher.StopSearch();
            };

            _engine.Search(new StartSearchEventArgs { SearchString = "hit", SubFolders = true });
            Assert.True(_engine.LinesFound.Count < 30);
            Assert.Equal(1, _engine.FileSearchCompletedCount);
            // A stopped search is expected to raise the same one file-search and two text-search
            // completions as a full one.
            Assert.Equal(2, _engine.TextSearchCompletedCount);

            // Past 2, the counter never equals 2 again, so the handler does not stop the second
            // search, which must find all 30 files.
            folders = 100;
            var completed = _engine.Search(new StartSearchEventArgs { SearchString = "hit", SubFolders = true });
            Assert.Equal(30, completed.FilesFound);
        }

        [Fact]
        public void ClosingATabWhileItsFoldersAreWalkedEndsTheProgressReports()
        {
            for (int i = 0; i < 30; i++)
            {
                _engine.Write("d" + i + "/f.txt", "hit\n");
            }
            var walking = new ManualResetEventSlim();
            var gate = new ManualResetEventSlim();
            int folders = 0;
            _engine.Publisher.OnFolderChanged += (s, e) =>
            {
                // Holds the walk at the second folder until the test has stopped the search and
                // disposed the controller.
                if (Interlocked.Increment(ref folders) == 2) { walking.Set(); gate.Wait(); }
            };
            int reports = 0;
            _engine.Publisher.OnReportProgress += (s, e) => Interlocked.Increment(ref reports);

            // As SearchView.Dispose does: a forced stop, then the controller goes.
            _engine.Start(new StartSearchEventArgs { SearchString = "hit", SubFolders = true });
            Assert.True(walking.Wait(TimeSpan.FromSeconds(20)));
            // A forced stop, then Dispose; after this no progress report may arrive, even once the
            // walk is released.
            _engine.Publisher.StopSearch(true);
            _engine.Controller.Dispose();
            int reportsAtClose = reports;
            gate.Set();

            // One second for any late report to show; the count must not change.
            Thread.Sleep(1000);
            Assert.Equal(reportsAtClose, reports);
        }

        [Fact]
        public void StopWhileReadingFilesCompletesOnceAndTheNextSearchRuns()
        {
            for (int i = 0; i < 200; i++)
            {
                _engine.Write("f" + i + ".txt", "hit\n");
            }
            var walked = new ManualResetEventSlim();
            var gate = new ManualResetEventSlim();
            _engine.Publisher.OnFileSearchCompleted += (s, e) => walked.Set();
            // Every LinesFound handler blocks here, holding the file readers that found a hit
            // until the stop opens the gate.
            _engine.Publisher.OnLinesFound += (s, e) => gate.Wait();
            // Runs after the controller has handled the stop, so the iterators that wait in the
            // gate go on only once they are stopped.
            _engine.Publisher.OnStopSearch += (s, e) => gate.Set();

            _engine.Start(new StartSearchEventArgs { SearchString = "hit" });
            // Stops only after the file listing has finished, so the stop lands while files are
            // being read.
            Assert.True(walked.Wait(TimeSpan.FromSeconds(20)));
            _engine.Publisher.StopSearch();

            _engine.WaitCompleted();
            Assert.True(_engine.LinesFound.Count <= 2);
            Assert.Equal(2, _engine.TextSearchCompletedCount);

            // All 200 files are found, so the stop does not carry into the next search.
            var completed = _engine.Search(new StartSearchEventArgs { SearchString = "hit" });
            Assert.Equal(200, completed.FilesFound);
        }
    }
}

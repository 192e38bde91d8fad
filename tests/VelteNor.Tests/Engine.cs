/*
 * Joins an EventPublisher to a Controller that has a Configuration service, and records every
 * search event into concurrent queues and counters that the tests read. Start clears these
 * records, sets the folder to Root when none is given and publishes InitializeSearch and then
 * StartSearch. WaitCompleted blocks on a semaphore that each SearchCompleted event releases. An
 * exception that the search reports through OnHandleException is thrown again as a new Exception
 * that wraps it, on whichever thread raised the event.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using VelteNor.Common.Types;
using VelteNor.Controller;
using VelteNor.Model;
using VelteNor.Model.Interfaces;
using Xunit;

namespace VelteNor.Tests
{
    /// <summary>
    /// The engine as SearchView joins it: one EventPublisher, one Controller and a Configuration
    /// registered as IConfiguration, searching a folder that the test fills.
    /// </summary>
    public sealed class Engine : IDisposable
    {
        /// <summary>
        /// A new GUID per Engine, so engines that run at the same time never share a folder.
        /// </summary>
        public readonly string Root = Path.Combine(Path.GetTempPath(), "veltenor-" + Guid.NewGuid().ToString("N"));
        public readonly EventPublisher Publisher = new EventPublisher();
        public readonly Configuration Configuration = new Configuration();
        public readonly VelteNor.Controller.Controller Controller;
        /// <summary>
        /// Concurrent collections and Interlocked counters, since the events may arrive on threads
        /// other than the test's.
        /// </summary>
        public readonly ConcurrentQueue<LinesFoundEventArgs> LinesFound = new ConcurrentQueue<LinesFoundEventArgs>();
        public readonly ConcurrentQueue<FileToSearch> FilesFound = new ConcurrentQueue<FileToSearch>();
        public readonly ConcurrentQueue<SearchCompletedEventArgs> Completed = new ConcurrentQueue<SearchCompletedEventArgs>();
        public int FileSearchCompletedCount;
        public int TextSearchCompletedCount;
        /// <summary>
        /// Starts at zero, so the first wait blocks until a SearchCompleted event releases it.
        /// </summary>
        private readonly SemaphoreSlim _completed = new SemaphoreSlim(0);

        public Engine()
        {
            Directory.CreateDirectory(Root);
            Controller = new VelteNor.Controller.Controller(Publisher);
            // Registered as the IConfiguration service, so the settings a test changes on
            // Configuration, such as the extension lists, are the ones the search uses.
            Controller.AddService<IConfiguration>(Configuration);
            Publisher.OnLinesFound += (s, e) => LinesFound.Enqueue(e);
            Publisher.OnFilesFound += (s, e) => { foreach (var f in e.Files) FilesFound.Enqueue(f); };
            Publisher.OnFileSearchCompleted += (s, e) => Interlocked.Increment(ref FileSearchCompletedCount);
            Publisher.OnTextSearchCompleted += (s, e) => Interlocked.Increment(ref TextSearchCompletedCount);
            Publisher.OnSearchCompleted += (s, e) => { Completed.Enqueue(e); _completed.Release(); };
            Publisher.OnHandleException += (s, e) => throw new Exception("search failed", (Exception)e.ExceptionObject);
        }

        public string Write(string relativePath, string content)
        {
            var path = Path.Combine(Root, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
            return path;
        }

        /// <summary>
        /// Starts a search as SearchOptionsPresenter does, without waiting.
        /// </summary>
        public void Start(StartSearchEventArgs e)
        {
            // Clears the previous search's events so the assertions see only this search.
            while (LinesFound.TryDequeue(out _)) { }
            while (FilesFound.TryDequeue(out _)) { }
            while (Completed.TryDequeue(out _)) { }
            FileSearchCompletedCount = 0;
            TextSearchCompletedCount = 0;
            // Only a null folder becomes Root; a folder that is given is kept even if it does not
            // exist.
            e.SearchFolder = e.SearchFolder ?? Root;
            Publisher.InitializeSearch(this, e);
            Publisher.StartSearch(this, e);
        }

        /// <summary>
        /// Waits for the search to complete, then a little longer so that a second completion
        /// would show.
        /// </summary>
        public SearchCompletedEventArgs WaitCompleted()
        {
            // The 20-second limit turns a search that hangs into a failed assertion and not a
            // blocked test run.
            Assert.True(_completed.Wait(TimeSpan.FromSeconds(20)), "the search did not complete");
            Thread.Sleep(200);
            Assert.Single(Completed);
            return Completed.Single();
        }

        public SearchCompletedEventArgs Search(StartSearchEventArgs e)
        {
            Start(e);
            return WaitCompleted();
        }

        /// <summary>
        /// The lines found, by file name relative to Root.
        /// </summary>
        public Dictionary<string, List<Line>> Lines()
        {
            // ToDictionary throws on a duplicate key, so a file that is reported twice fails the
            // test; backslashes become '/' so that the keys look the same on every platform.
            return LinesFound.ToDictionary(x => Path.GetRelativePath(Root, x.FileName).Replace('\\', '/'), x => x.Lines);
        }

        public void Dispose()
        {
            Controller.Dispose();
            // Recursive, so the subfolders that Write created are removed too.
            Directory.Delete(Root, true);
        }
    }
}

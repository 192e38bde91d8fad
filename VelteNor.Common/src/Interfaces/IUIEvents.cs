/*
 * Declares the requests that flow from the user interface: validating options, initializing,
 * starting and stopping a search, selecting a line or file, toggling error display, checking a
 * file, and exporting results. Most requests pair a handler-shaped method with an event of the
 * same argument type.
 */
using System;
using VelteNor.Common.Types;

namespace VelteNor.Common.Interfaces
{
    public interface IUIEvents
    {
        void ValidateOptions(object sender, ValidateOptionsEventArgs eventArgs);

        /// <summary>
        /// OnInitializeSearch and OnStartSearch share StartSearchEventArgs, so both stages see the
        /// same set of options.
        /// </summary>
        event EventHandler<StartSearchEventArgs> OnInitializeSearch;

        void InitializeSearch(object sender, StartSearchEventArgs eventArgs);

        void StartSearch(object sender, StartSearchEventArgs eventArgs);

        event EventHandler<StartSearchEventArgs> OnStartSearch;

        event EventHandler<ValidateOptionsEventArgs> OnValidateOptions;

        event EventHandler<StopSearchEventArgs> OnStopSearch;

        /// <summary>
        /// Unlike its neighbours, this takes a bool defaulting to false rather than a sender and
        /// arguments; StopSearchEventArgs.Forced carries the same choice.
        /// </summary>
        void StopSearch(bool forced = false);

        void LineSelected(object sender, LineSelectedEventArgs eventArgs);

        event EventHandler<LineSelectedEventArgs> OnLineSelected;

        void FileSelected(object sender, FileSelectedEventArgs eventArgs);

        event EventHandler<FileSelectedEventArgs> OnFileSelected;

        void ShowSearchErrors(object sender, ShowSearchErrorsEventArgs eventArgs);

        event EventHandler<ShowSearchErrorsEventArgs> OnShowSearchErrors;

        /// <summary>
        /// ValidateFileEventArgs has a settable IsTextFile, which lets a handler report its verdict
        /// back through the arguments.
        /// </summary>
        void ValidateFile(object sender, ValidateFileEventArgs eventArgs);

        event EventHandler<ValidateFileEventArgs> OnValidateFile;

        void ExportResults(object sender, ExportResultsEventArgs eventArgs);

        event EventHandler<ExportResultsEventArgs> OnExportResults;
    }
}

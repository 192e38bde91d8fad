/*
 * Declares the search notifications on the model side: files found, folder changed, progress,
 * lines found, file and text search completed, overall completion, exceptions and failures. Most
 * notifications appear twice, as a method taking a sender and event arguments and as a matching
 * event with the same argument type. OnGetIdentifier is the exception, with no matching method.
 * The interface fixes only the names and signatures, not which member raises which event.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using VelteNor.Common.Types;

namespace VelteNor.Common.Interfaces
{
    public interface IModelEvents
    {
        void FilesFound(object sender, FilesFoundEventArgs eventArgs);

        event EventHandler<FilesFoundEventArgs> OnFilesFound;

        void FolderChanged(object sender, FolderChangedEventArgs eventArgs);


        event EventHandler<FolderChangedEventArgs> OnFolderChanged;

        /// <summary>
        /// Like TextSearchCompleted, this takes only the sender, and its event is a plain
        /// EventHandler with no custom arguments.
        /// </summary>
        void FileSearchCompleted(object sender);


        event EventHandler OnFileSearchCompleted;

        void ReportProgress(object sender, ReportProgressEventArgs eventArgs);


        event EventHandler<ReportProgressEventArgs> OnReportProgress;

        void LinesFound(object sender, LinesFoundEventArgs eventArgs);


        event EventHandler<LinesFoundEventArgs> OnLinesFound;

        void TextSearchCompleted(object sender);


        event EventHandler OnTextSearchCompleted;

        void SearchCompleted(object sender, SearchCompletedEventArgs eventArgs);

        event EventHandler<SearchCompletedEventArgs> OnSearchCompleted;

        /// <summary>
        /// Its arguments carry a settable Id, so a subscribed handler can write a value back into
        /// the object the raiser passed.
        /// </summary>
        event EventHandler<GetIdentifierEventArgs> OnGetIdentifier;

        void HandleException(object sender, UnhandledExceptionEventArgs eventArgs);

        event EventHandler<UnhandledExceptionEventArgs> OnHandleException;

        void SearchFailed(object sender, SearchFailedEventArgs eventArgs);

        event EventHandler<SearchFailedEventArgs> OnSearchFailed;
    }
}

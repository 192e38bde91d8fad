/*
 * Relays search-related notifications between components. A caller invokes one of the public
 * methods, and the method forwards the arguments to whichever handlers were attached through the
 * matching event. If no handler is attached, the call does nothing. Each event is backed by an
 * explicit private delegate field: a method raises it, and an add/remove pair changes its
 * subscribers. A search identifier is kept as shared state. InitializeSearch fetches it from
 * OnGetIdentifier subscribers, and StartSearch, SearchCompleted and ReportProgress write it onto
 * their arguments, so InitializeSearch must run first for those events to carry the new value.
 */
using System;

using VelteNor.Common.Interfaces;
using VelteNor.Common.Types;

namespace VelteNor.Controller {
	/// <summary>
	/// Classe per la gestione degli eventi.
	/// </summary>
	public class EventPublisher:
		IEventPublisher {

		#region Eventi

		/// <summary>
		/// Backing delegates for the events declared below; each one is null until a handler is
		/// added and becomes null again once its last handler is removed.
		/// </summary>
		private EventHandler<ValidateOptionsEventArgs>			_validateOptions;
		private EventHandler<StartSearchEventArgs>				_initializeSearch;
		private EventHandler<StartSearchEventArgs>				_startSearch;
		private EventHandler<StopSearchEventArgs>				_stopSearch;
		private EventHandler<LineSelectedEventArgs>				_lineSelected;
		private EventHandler<FileSelectedEventArgs>				_fileSelected;
		private EventHandler<ShowSearchErrorsEventArgs>			_showSearchErrors;
		private EventHandler<ValidateFileEventArgs>				_validateFile;
		private EventHandler<ExportResultsEventArgs>			_exportResults;
		private EventHandler<FilesFoundEventArgs>				_filesFound;
		private EventHandler<FolderChangedEventArgs>			_folderChanged;
		private EventHandler									_fileSearchComplete;
		private EventHandler<LinesFoundEventArgs>				_linesFound;
		private EventHandler									_textSearchComplete;
		private EventHandler<SearchCompletedEventArgs>			_searchCompleted;
		private EventHandler<SearchFailedEventArgs>				_searchFailed;
		private EventHandler<ReportProgressEventArgs>			_reportProgress;
		private EventHandler<GetIdentifierEventArgs>			_getIdentifier;
		private EventHandler<UnhandledExceptionEventArgs>		_handleException;
		/// <summary>
		/// Identifier of the current search; it stays -1 until GetIdentifier finds a subscriber,
		/// and then it is kept until a later InitializeSearch replaces it.
		/// </summary>
		private int _id = -1;
		#endregion Eventi

		#region Eventi del dominio

		/// <summary>
		/// Forwards the caller's sender and arguments unchanged to OnValidateOptions handlers; the
		/// other relay methods without an Id step work the same way.
		/// </summary>
		public void ValidateOptions(object sender, ValidateOptionsEventArgs eventArgs)
		{
			if ( _validateOptions != null ) {
				_validateOptions(sender, eventArgs);
			}
		}

		/// <summary>
		/// The identifier is refreshed before the null check, so _id changes even when no
		/// OnInitializeSearch handler is attached; eventArgs.Id is only written when a handler
		/// exists.
		/// </summary>
		public void InitializeSearch(object sender, StartSearchEventArgs eventArgs)
		{
			// Passes this publisher, not the caller's sender, to OnGetIdentifier handlers.
			GetIdentifier(this);

			if ( _initializeSearch != null ) {
				eventArgs.Id = _id;
				_initializeSearch(sender, eventArgs);
			}
		}

		/// <summary>
		/// Does not ask for a new identifier: it writes whatever the last InitializeSearch
		/// obtained, or -1 if no lookup has ever succeeded.
		/// </summary>
		public void StartSearch(object sender, StartSearchEventArgs eventArgs)
		{
			if ( _startSearch != null ) {
				eventArgs.Id = _id;
				_startSearch(sender, eventArgs);
			}
		}

		/// <summary>
		/// Builds its own arguments and raises them with a null sender; Forced defaults to false,
		/// so a plain StopSearch() reports a non-forced stop.
		/// </summary>
		public void StopSearch(bool forced = false)
		{
			if ( _stopSearch != null ) {
				_stopSearch(null, new StopSearchEventArgs() { Forced = forced });
			}
		}

		public void LineSelected(object sender, LineSelectedEventArgs eventArgs)
		{
			if ( _lineSelected != null ) {
				_lineSelected(sender, eventArgs);
			}
		}

		public void FileSelected(object sender, FileSelectedEventArgs eventArgs)
		{
			if ( _fileSelected != null ) {
				_fileSelected(sender, eventArgs);
			}
		}

		public void ShowSearchErrors(object sender, ShowSearchErrorsEventArgs eventArgs)
		{
			if ( _showSearchErrors != null ) {
				_showSearchErrors(sender, eventArgs);
			}
		}

		public void ValidateFile(object sender, ValidateFileEventArgs eventArgs)
		{
			if ( _validateFile != null ) {
				_validateFile(sender, eventArgs);
			}
		}

		public void ExportResults(object sender, ExportResultsEventArgs eventArgs)
		{
			if ( _exportResults != null ) {
				_exportResults(sender, eventArgs);
			}
		}
		#endregion Eventi del dominio

		#region Dichiarazione eventi del dominio

		/// <summary>
		/// These accessors only combine or remove delegates on the backing fields; a handler added
		/// twice runs twice, and one removal takes out one copy.
		/// </summary>
		public event EventHandler<ValidateOptionsEventArgs> OnValidateOptions
		{
			add { _validateOptions += value; }
			remove { _validateOptions -= value; }
		}

		public event EventHandler<StartSearchEventArgs> OnInitializeSearch
		{
			add { _initializeSearch += value; }
			remove { _initializeSearch -= value; }
		}

		public event EventHandler<StartSearchEventArgs> OnStartSearch
		{
			add { _startSearch += value; }
			remove { _startSearch -= value; }
		}

		public event EventHandler<StopSearchEventArgs> OnStopSearch
		{
			add { _stopSearch += value; }
			remove { _stopSearch -= value; }
		}

		public event EventHandler<LineSelectedEventArgs> OnLineSelected
		{
			add { _lineSelected += value; }
			remove { _lineSelected -= value; }
		}

		public event EventHandler<FileSelectedEventArgs> OnFileSelected
		{
			add { _fileSelected += value; }
			remove { _fileSelected -= value; }
		}

		public event EventHandler<ShowSearchErrorsEventArgs> OnShowSearchErrors
		{
			add { _showSearchErrors += value; }
			remove { _showSearchErrors -= value; }
		}

		public event EventHandler<ValidateFileEventArgs> OnValidateFile
		{
			add { _validateFile += value; }
			remove { _validateFile -= value; }
		}

		public event EventHandler<ExportResultsEventArgs> OnExportResults
		{
			add { _exportResults += value; }
			remove { _exportResults -= value; }
		}
		#endregion Dichiarazione eventi del dominio

		#region Eventi dei modelli

		public void FilesFound(object sender, FilesFoundEventArgs eventArgs)
		{
			if ( _filesFound != null ) {
				_filesFound(sender, eventArgs);
			}
		}

		public void FolderChanged(object sender, FolderChangedEventArgs eventArgs)
		{
			if ( _folderChanged != null ) {
				_folderChanged(sender, eventArgs);
			}
		}

		/// <summary>
		/// Carries no payload, so handlers receive EventArgs.Empty; TextSearchCompleted below
		/// behaves the same.
		/// </summary>
		public void FileSearchCompleted(object sender)
		{
			if ( _fileSearchComplete != null ) {
				_fileSearchComplete(sender, EventArgs.Empty);
			}
		}

		public void LinesFound(object sender, LinesFoundEventArgs eventArgs)
		{
			if ( _linesFound != null ) {
				_linesFound(sender, eventArgs);
			}
		}

		public void TextSearchCompleted(object sender)
		{
			if ( _textSearchComplete != null ) {
				_textSearchComplete(sender, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Overwrites any Id set by the sender with the publisher's current _id, so completions are
		/// tagged with the search from the last identifier lookup.
		/// </summary>
		public void SearchCompleted(object sender, SearchCompletedEventArgs eventArgs)
		{
			if ( _searchCompleted != null ) {
				eventArgs.Id = _id;
				_searchCompleted(sender, eventArgs);
			}
		}

		/// <summary>
		/// Same tagging for progress: if the last lookup returned 7, every progress report that
		/// reaches handlers carries Id 7, whatever the sender put there.
		/// </summary>
		public void ReportProgress(object sender, ReportProgressEventArgs eventArgs)
		{
			if ( _reportProgress != null ) {
				eventArgs.Id = _id;
				_reportProgress(sender, eventArgs);
			}
		}
		#endregion Eventi dei modelli

		#region Dichiarazione eventi dei modelli

		public event EventHandler<FilesFoundEventArgs> OnFilesFound
		{
			add { _filesFound += value; }
			remove { _filesFound -= value; }
		}

		public event EventHandler<FolderChangedEventArgs> OnFolderChanged
		{
			add { _folderChanged += value; }
			remove { _folderChanged -= value; }
		}

		public event EventHandler OnFileSearchCompleted
		{
			add { _fileSearchComplete += value; }
			remove { _fileSearchComplete -= value; }
		}

		public event EventHandler<LinesFoundEventArgs> OnLinesFound
		{
			add { _linesFound += value; }
			remove { _linesFound -= value; }
		}

		public event EventHandler OnTextSearchCompleted
		{
			add { _textSearchComplete += value; }
			remove { _textSearchComplete -= value; }
		}

		public event EventHandler<SearchCompletedEventArgs> OnSearchCompleted
		{
			add { _searchCompleted += value; }
			remove { _searchCompleted -= value; }
		}

		public event EventHandler<ReportProgressEventArgs> OnReportProgress
		{
			add { _reportProgress += value; }
			remove { _reportProgress -= value; }
		}

		/// <summary>
		/// Subscribers to this event supply the search identifier; it has no public raising method
		/// and is only raised through GetIdentifier from InitializeSearch.
		/// </summary>
		public event EventHandler<GetIdentifierEventArgs> OnGetIdentifier
		{
			add { _getIdentifier += value; }
			remove { _getIdentifier -= value; }
		}
		#endregion Dichiarazione eventi dei modelli

		/// <summary>
		/// Hands a fresh argument object to the OnGetIdentifier subscribers and copies the Id left
		/// on it into _id; with no subscriber, _id keeps its previous value.
		/// </summary>
		private void GetIdentifier(object sender)
		{
			if ( _getIdentifier != null ) {
				var eventArgs = new GetIdentifierEventArgs();
				_getIdentifier(sender, eventArgs);
				_id = eventArgs.Id;
			}
		}

		/// <summary>
		/// Relays exception notifications as they arrive; neither this method nor SearchFailed
		/// touches the Id on its arguments.
		/// </summary>
		public void HandleException(object sender, UnhandledExceptionEventArgs eventArgs)
		{
			if ( _handleException != null ) {
				_handleException(sender, eventArgs);
			}
		}

		public event EventHandler<UnhandledExceptionEventArgs> OnHandleException
		{
			add { _handleException += value; }
			remove { _handleException -= value; }
		}

		public void SearchFailed(object sender, SearchFailedEventArgs eventArgs)
		{
			if ( _searchFailed != null ) {
				_searchFailed(sender, eventArgs);
			}
		}

		public event EventHandler<SearchFailedEventArgs> OnSearchFailed
		{
			add { _searchFailed += value; }
			remove { _searchFailed -= value; }
		}
	}
}

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using VelteNor.Common.Interfaces;
using VelteNor.Model;
using CalnoLor.Resources;
using CalnoLor.UIHelpers;

namespace CalnoLor
{
    /// <summary>
    /// What all tabs share: the configuration, loaded once when the program starts and saved by
    /// App.OnExit, the event publisher of every open tab, and the folder given on the command
    /// line.
    /// </summary>
    public static class Global
    {
        static Global()
        {
            Configuration = new Configuration();
            Configuration.Load();
            EventPublishers = new ObservableCollection<IEventPublisher>();
        }

        public static Configuration Configuration { get; private set; }

        public static ObservableCollection<IEventPublisher> EventPublishers { get; private set; }

        public static string CmdArgsSearchPath { get; set; }

        public static bool DeleteFile(string path)
        {
            return DeleteFiles(new[] { path });
        }

        /// <summary>
        /// Asks first; true only when none of the files is left afterwards.
        /// </summary>
        public static bool DeleteFiles(IEnumerable<string> paths)
        {
            var files = paths.ToList();
            if (MsgBox.ShowConfirmation(SearchResultsRes.DeleteFileConfirmation, string.Join(Environment.NewLine, files)) != MessageBoxResult.Yes)
            {
                return false;
            }
            try
            {
                files.ForEach(File.Delete);
            }
            catch (Exception err)
            {
                MsgBox.ShowError("{0}", err.Message);
            }
            return !files.Any(File.Exists);
        }
    }
}

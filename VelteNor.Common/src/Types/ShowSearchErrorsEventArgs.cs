/*
 * Event arguments holding one boolean choice about whether search errors are shown.
 */
using System;

namespace VelteNor.Common.Types
{
    public class ShowSearchErrorsEventArgs : EventArgs
    {
        public ShowSearchErrorsEventArgs(bool showErrors)
        {
            ShowErrors = showErrors;
        }

        public bool ShowErrors { get; private set; }
    }
}

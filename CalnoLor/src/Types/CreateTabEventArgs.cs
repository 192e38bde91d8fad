/*
 * Event data that carries a tab string, fixed in the constructor and read-only afterwards.
 */
using System;

namespace CalnoLor.Types
{
    public class CreateTabEventArgs : EventArgs
    {
        public string Tab { get; private set; }

        public CreateTabEventArgs(string tab)
        {
            Tab = tab;
        }
    }
}

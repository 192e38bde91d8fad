/*
 * Event arguments carrying a Forced flag, which is false unless set.
 */
namespace VelteNor.Common.Types
{
    public class StopSearchEventArgs : System.EventArgs
    {
        public bool Forced { get; set; }
    }
}

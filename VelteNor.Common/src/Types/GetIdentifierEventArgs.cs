/*
 * Event arguments with a settable integer Id that starts at zero.
 */
namespace VelteNor.Common.Types
{
    public class GetIdentifierEventArgs : System.EventArgs
    {
        public int Id { get; set; }
    }
}

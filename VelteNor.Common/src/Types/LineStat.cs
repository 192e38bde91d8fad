/*
 * A span within a line, given by an offset and a length.
 */
namespace VelteNor.Common.Types
{
    public class LineStat
    {
        public int Offset { get; set; }
        public int ActualOffset { get; private set; }
        public int Length { get; private set; }

        public LineStat(int offset, int length)
        {
            Offset = offset;
            // ActualOffset has a private setter, so it keeps the constructed value: new
            // LineStat(5, 3) with Offset later set to 2 still has ActualOffset 5.
            ActualOffset = offset;
            Length = length;
        }
    }
}

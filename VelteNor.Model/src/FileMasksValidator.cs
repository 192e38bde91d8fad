/*
 * Checks a semicolon-separated mask list by constructing a SearchPattern for each trimmed mask. It
 * returns the first exception's message, or null when every mask constructs without error.
 */
using System;

namespace VelteNor.Model
{
    public static class FileMasksValidator
    {
        public static string Validate(string masks)
        {
            try
            {
                var arrMasks = masks.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var item in arrMasks)
                {
                    new SearchPattern(item.Trim(), true);
                }
            }
            catch (Exception err)
            {
                return err.Message;
            }
            return null;
        }
    }
}

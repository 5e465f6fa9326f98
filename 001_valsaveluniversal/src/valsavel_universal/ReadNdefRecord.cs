using Lorbetix.ValsaVel.ClassicDesktop;

namespace valsavel_universal
{
    /// <summary>
    /// Indicates if it is needed to read the first record in the NDEF Message, or if this is a seubsequent record.
    /// </summary>
    internal enum ReadNdefRecord
    {
        /// <summary>
        /// Same values as the public ReadNdefRecord.
        /// </summary>
        READ_1ST = 0,
        READ_NEXT = 1,
    }
}

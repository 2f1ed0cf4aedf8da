using System;

namespace ELNODOR.Data
{
    /// <summary>
    /// Flags used to indicate what portion of the data field has changed
    /// </summary>
    [Flags,Serializable]
    public enum PropertyChanged
    {
        /// <summary>
        /// Flag bits: any new member needs its own unused power of two.
        /// </summary>
        DecimalPlaces = 0x1
        



    }
}

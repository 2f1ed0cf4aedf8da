namespace ELNODOR.Data
{
    /// <summary>
    /// Specifies how negative values are interpreted
    /// </summary>
    public enum NegativeValueType
    {
        /// <summary>
        /// FieldMemento defaults to MostSignificantBit, not the first member.
        /// </summary>
        NoNegatives,
        MostSignificantBit,
        RegularSignedBinary
    }
}

namespace ELNODOR.Data
{
    /// <summary>
    /// Specifies the type of value
    /// </summary>
    public enum DataValueType
    {
        /// <summary>
        /// Regular is the default for fields, matching DefaultValue on FieldMemento.
        /// </summary>
        Regular,
        Mitutoyo,
        PicBasic32bit,
        LegacyGT
    }
}

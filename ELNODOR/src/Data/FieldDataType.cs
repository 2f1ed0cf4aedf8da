using System;

namespace ELNODOR.Data
{
    /// <summary>
    /// Data type of field
    /// </summary>
    public enum FieldDataType
    {
        /// <summary>
        /// Double is the default field type. Any other value is treated as DateTime when a field is
        /// rebuilt.
        /// </summary>
        Double,
        DateTime,
        String
    }
}

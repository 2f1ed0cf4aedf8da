namespace ELNODOR.Data
{
    /// <summary>
    /// Diagnostic Forms
    /// </summary>
    public interface IDiagnosticForm
    {
        /// <summary>
        /// Gets a flag indicating if diagnostic mode is on.
        /// </summary>
        bool DiagnosticMode
        {
            // Only a getter, so implementers choose how the mode is set.
            get;
        }
    }
}

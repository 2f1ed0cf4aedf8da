using ELNODOR.Data;

namespace ELNODOR.UI
{
    /// <summary>
    /// Link a data-source to the implementing class
    /// </summary>
    public interface IDataSourceLink
    {
        /// <summary>
        /// Assign data-source
        /// </summary>
        /// <param name="ds"></param>
        void AssignDataSource(TQDataSource ds);
        
        /// <summary>
        /// Gets the data-source
        /// </summary>
        /// <returns></returns>
        TQDataSource GetDataSource();
    }
}

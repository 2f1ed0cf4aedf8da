using System;

namespace ELNODOR.VDAS.Serialization
{
    /// <summary>
    /// interface to allow transparent serializiation
    /// </summary>
    public interface IMementoSerializable
    {

        /// <summary>
        /// CreateMemento captures state, and GetMementoType gives the memento class used for it.
        /// </summary>
        Memento CreateMemento();
        Type GetMementoType();

    }
}

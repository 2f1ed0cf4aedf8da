using System.Collections.Generic;

namespace ELNODOR.Equations.Functions
{
    /// <summary>
    /// The class name is matched against the lower-case function text written in the equation.
    /// </summary>
    internal abstract class Function
    {
        internal List<Atom> Inputs;

        // Can be overridden to provide a recognition name distinct from the type name. 
        internal virtual string Identifier => GetType().Name;

        internal abstract object Calculate();

        internal Function()
        {
            Inputs = new List<Atom>();
        }
    }
}

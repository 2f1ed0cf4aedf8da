/*
 * Exception type the equation code throws for lexing, parsing and evaluation errors; the Try
 * methods catch only this type.
 */
using System;

namespace ELNODOR.Equations
{
    [Serializable]
    public class EquationException : Exception
    {
        public EquationException()
        {
        }

        public EquationException(string message)
            : base(message)
        {
        }

        public EquationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}

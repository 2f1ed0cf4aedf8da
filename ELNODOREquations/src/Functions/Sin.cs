/*
 * Sine of a single argument taken in radians; a wrong argument count or a result that is not a
 * double raises EquationException.
 */
using System;

namespace ELNODOR.Equations.Functions
{
    internal class Sin : Function
    {
        internal override object Calculate()
        {
            if (Inputs.Count != 1)
                throw new EquationException(Identifier + " requires exactly one input argument");

            object input = Inputs[0].Calculate();
            if (input is double)
            {
                return Math.Sin((double) input);
            }

            throw new EquationException("Invalid input to function " + Identifier);
        }
    }
}

/*
 * Hyperbolic cosine of a single argument; a wrong argument count or a result that is not a double
 * raises EquationException.
 */
using System;

namespace ELNODOR.Equations.Functions
{
    internal class Cosh : Function
    {
        internal override object Calculate()
        {
            if (Inputs.Count != 1)
                throw new EquationException(Identifier + " requires exactly one input argument");

            object input = Inputs[0].Calculate();
            if (input is double)
            {
                return Math.Cosh((double) input);
            }

            throw new EquationException("Invalid input to function " + Identifier);
        }
    }
}

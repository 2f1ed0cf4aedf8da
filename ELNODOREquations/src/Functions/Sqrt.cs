/*
 * Square root of a single argument; negative values give NaN instead of throwing, and bad counts
 * or types raise EquationException.
 */
using System;

namespace ELNODOR.Equations.Functions
{
    internal class Sqrt : Function
    {
        internal override object Calculate()
        {
            if (Inputs.Count != 1)
                throw new EquationException(Identifier + " requires exactly one input argument");

            object input = Inputs[0].Calculate();
            if (input is double)
            {
                return Math.Sqrt((double) input);
            }

            throw new EquationException("Invalid input to function " + Identifier);
        }
    }
}

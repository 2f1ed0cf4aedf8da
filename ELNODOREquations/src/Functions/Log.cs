/*
 * Base-10 logarithm of a single argument through Math.Log10; zero gives negative infinity and
 * negative values give NaN, not an exception.
 */
using System;

namespace ELNODOR.Equations.Functions
{
    internal class Log : Function
    {
        internal override object Calculate()
        {
            if (Inputs.Count != 1)
                throw new EquationException(Identifier + " requires exactly one input argument");

            object input = Inputs[0].Calculate();
            if (input is double)
            {
                return Math.Log10((double) input);
            }

            throw new EquationException("Invalid input to function " + Identifier);
        }
    }
}

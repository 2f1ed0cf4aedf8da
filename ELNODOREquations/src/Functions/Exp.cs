/*
 * e raised to a single argument; large inputs overflow to positive infinity rather than throwing,
 * and bad counts or types raise EquationException.
 */
using System;

namespace ELNODOR.Equations.Functions
{
    internal class Exp : Function
    {
        internal override object Calculate()
        {
            if (Inputs.Count != 1)
                throw new EquationException(Identifier + " requires exactly one input argument");

            object input = Inputs[0].Calculate();
            if (input is double)
            {
                return Math.Exp((double) input);
            }

            throw new EquationException("Invalid input to function " + Identifier);
        }
    }
}

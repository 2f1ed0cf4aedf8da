/*
 * Rounds a single argument using Math.Round's default mode, which sends halves to the even
 * neighbour: 2.5 gives 2 and 3.5 gives 4.
 */
using System;

namespace ELNODOR.Equations.Functions
{
    internal class Round : Function
    {
        internal override object Calculate()
        {
            if (Inputs.Count != 1)
                throw new EquationException(Identifier + " requires exactly one input argument");

            object input = Inputs[0].Calculate();
            if (input is double)
            {
                return Math.Round((double) input);
            }

            throw new EquationException("Invalid input to function " + Identifier);
        }
    }
}

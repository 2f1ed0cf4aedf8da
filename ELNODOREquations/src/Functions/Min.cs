/*
 * Smallest of two or more arguments, each of which must evaluate to a double; fewer arguments or
 * any other type raise EquationException.
 */
using System;

namespace ELNODOR.Equations.Functions
{
    internal class Min : Function
    {
        internal override object Calculate()
        {
            if (Inputs.Count <= 1)
                throw new EquationException(Identifier + " requires more than one input argument");

            // Starting from Double.MaxValue, the largest finite double, lets all-positive
            // arguments work: min(3,7) gives 3.
            var min = Double.MaxValue;
            foreach (var arg in Inputs)
            {
                object input = arg.Calculate();
                if (input is double)
                {
                    var value = (double) input;
                    if (value < min)
                        min = value;
                    continue;
                }

                throw new EquationException("Invalid input to function " + Identifier);
            }

            return min;
        }
    }
}

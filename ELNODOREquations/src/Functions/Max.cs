/*
 * Largest of two or more arguments, each of which must evaluate to a double; fewer arguments or
 * any other type raise EquationException.
 */
using System;

namespace ELNODOR.Equations.Functions
{
    internal class Max : Function
    {
        internal override object Calculate()
        {
            if (Inputs.Count <= 1)
                throw new EquationException(Identifier + " requires more than one input argument");

            // Starting from Double.MinValue, the most negative finite double, lets all-negative
            // arguments work: max(-3,-7) gives -3.
            var max = Double.MinValue;
            foreach (var arg in Inputs)
            {
                object input = arg.Calculate();
                if (input is double)
                {
                    var value = (double) input;
                    if (value > max)
                        max = value;
                    continue;
                }

                throw new EquationException("Invalid input to function " + Identifier);
            }

            return max;
        }
    }
}

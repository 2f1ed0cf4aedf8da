/*
 * Keeps a maximum across Calculate calls on the same instance. When a second argument is given and
 * the current value is at or below it, the stored maximum becomes that limit, so values 3, 7, 4
 * with limit 5 return 5, 7, 5.
 */
using System;

namespace ELNODOR.Equations.Functions
{
    internal class MaxOverTime : Function
    {
        private double max = Double.MinValue;

        internal override object Calculate()
        {
            if (Inputs.Count < 1 || Inputs.Count > 2)
                throw new EquationException(Identifier + " requires one or two input arguments");

            var currentValue = (double) Inputs[0].Calculate();
            if (currentValue >= max)
                max = currentValue;

            if (Inputs.Count == 2)
            {
                var limit = (double) Inputs[1].Calculate();
                if (currentValue <= limit)
                    max = limit;
            }

            return max;
        }
    }
}

/*
 * Keeps a minimum across Calculate calls on the same instance. When a second argument is given and
 * the current value is at or above it, the stored minimum becomes that limit, so values 8, 2, 6
 * with limit 5 return 5, 2, 5.
 */
using System;

namespace ELNODOR.Equations.Functions
{
    internal class MinOverTime : Function
    {
        private double min = Double.MaxValue;

        internal override object Calculate()
        {
            if (Inputs.Count < 1 || Inputs.Count > 2)
                throw new EquationException(Identifier + " requires one or two input arguments");

            var currentValue = (double) Inputs[0].Calculate();
            if (currentValue <= min)
                min = currentValue;

            if (Inputs.Count == 2)
            {
                var limit = (double) Inputs[1].Calculate();
                if (currentValue >= limit)
                    min = limit;
            }

            return min;
        }
    }
}

/*
 * Arithmetic mean of two or more arguments, each of which must evaluate to a double. For
 * average(1,2,6) the sum 9 is divided by the count 3, giving 3.
 */
namespace ELNODOR.Equations.Functions
{
    internal class Average : Function
    {
        internal override object Calculate()
        {
            if (Inputs.Count <= 1)
                throw new EquationException(Identifier + " requires more than one input argument");

            var sum = 0.0;
            foreach (var arg in Inputs)
            {
                object input = arg.Calculate();
                if (input is double)
                {
                    var value = (double) input;
                    sum += value;
                    continue;
                }

                throw new EquationException("Invalid input to function " + Identifier);
            }

            return sum/Inputs.Count;
        }
    }
}

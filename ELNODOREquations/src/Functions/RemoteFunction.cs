/*
 * Function whose result comes from a registered CalculationHandler. Every input is evaluated
 * first, and all results must be doubles. The value list goes to the handler in argument order,
 * and the handler is left to check the argument count.
 */
using System.Collections.Generic;

namespace ELNODOR.Equations.Functions
{
    internal class RemoteFunction : Function
    {
        internal override string Identifier { get; }

        private CalculationHandler PerformCalculation { get; }

        internal override object Calculate()
        {
            var inputValues = new List<object>();
            foreach (var i in Inputs)
                inputValues.Add(i.Calculate());

            foreach (var inp in inputValues)
                if (!(inp is double))
                    throw  new EquationException("All input arguments to a function must be numeric.");

            return PerformCalculation(inputValues);
        }

        internal RemoteFunction(string identifier, CalculationHandler calculationHandler)
        {
            Identifier = identifier;
            PerformCalculation = calculationHandler;
        }
    }
}

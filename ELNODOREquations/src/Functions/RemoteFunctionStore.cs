/*
 * Static registry of caller-supplied functions, shared by every equation, that Decompose consults
 * when a name is not otherwise resolved.
 */
using System;
using System.Collections.Generic;

namespace ELNODOR.Equations.Functions
{
    public delegate object CalculationHandler(List<object> inputs);

    public static class RemoteFunctionStore
    {
        private static HashSet<Tuple<string, CalculationHandler>> RemoteFunctions
            = new HashSet<Tuple<string, CalculationHandler>>();

        public static void AddRemoteFunction(string identifier, CalculationHandler calculationHandler)
        {
            RemoteFunctions.Add(new Tuple<string, CalculationHandler>(identifier, calculationHandler));
        }

        internal static RemoteFunction GetRemoteFunction(string identifier)
        {
            // Names match ignoring case. Each hit builds a new RemoteFunction, so every atom gets
            // its own Inputs list.
            foreach (var r in RemoteFunctions)
                if (r.Item1.ToLower() == identifier.ToLower())
                    return new RemoteFunction(r.Item1, r.Item2);

            return null;
        }
    }
}

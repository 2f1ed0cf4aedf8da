/*
 * Returns Math.PI and takes no arguments; Atomise adds an empty () after a bare name, so pi+1
 * still decodes with zero inputs.
 */
using System;

namespace ELNODOR.Equations.Functions
{
    internal class Pi : Function
    {
        internal override object Calculate()
        {
            if (Inputs.Count != 0)
                throw new EquationException(Identifier + " requires exactly zero input arguments");

            return Math.PI;
        }
    }
}

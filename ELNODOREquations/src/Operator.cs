/*
 * Arithmetic node of the expression tree, covering the binary operators and the unary negation
 * pseudo-operator '_'. Decompose orders operators with GetPrecedence, Recompose fills inputA
 * (left) and inputB (right), and Calculate evaluates both subtrees and combines them.
 */
using System;

namespace ELNODOR.Equations
{
    internal class Operator
    {
        /// <summary>
        /// '_' is absent from this list, so it cannot come from the text; Atomise produces it only
        /// by renaming a unary '-'.
        /// </summary>
        internal const string SupportedIdentifiers = @"+-*/^";

        internal char Identifier { get; private set; }

        internal Atom inputA { get; set; }
        internal Atom inputB { get; set; }

        internal int GetPrecedence()
        {
            switch (Identifier)
            {
                case '+':
                    return 1;

                case '-':
                    return 1;

                case '*':
                    return 2;

                case '/':
                    return 2;

                case '^':
                    return 3;

                //  Pseudo-operator, numerically negates a value
                case '_':
                    // The highest level means any later operator in Decompose pops a pending
                    // negation first.
                    return 4;

                default:
                    throw new EquationException("Invalid operator: " + Identifier);
            }
        }

        internal object Calculate()
        {
            // Operand results are cast straight to double. For '_', inputB is never read because
            // Recompose sets no right operand.
            double ip1 = (double) inputA.Calculate();

            double ip2 = 0.0;
            if (Identifier != '_')
                ip2 = (double) inputB.Calculate();

            switch (Identifier)
            {
                case '+':
                    return ip1 + ip2;

                case '-':
                    return ip1 - ip2;

                case '*':
                    return ip1 * ip2;

                case '/':
                    // This is plain double division: a zero divisor gives infinity or NaN instead
                    // of an exception.
                    return ip1 / ip2;

                case '^':
                    return Math.Pow(ip1, ip2);

                //  Pseudo-operator, numerically negates a value
                case '_':
                    return -ip1;

                default:
                    throw new EquationException("Invalid operator: " + Identifier);
            }
        }

        internal Operator(char identifier)
        {
            Identifier = identifier;
        }
    }
}

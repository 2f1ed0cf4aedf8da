using System;
using System.Linq;

namespace ELNODOR.Equations
{
    /// <summary>
    ///     Atom
    ///     Resoultion towards which the input tring is lexed
    /// </summary>
    internal class Atom
    {
        /// <summary>
        ///     The types of possible lexical atoms
        /// </summary>
        internal enum AtomType { None, Unidentifiable, Number, Input, Operator, Function, OpenBracket, CloseBracket, Comma }

        /// <summary>
        ///     The text of the atom, e.g. number "1234.5", input parameter "B", function "cos", operator "/", closebrackt ")"
        /// </summary>
        internal string Text { get; set; }

        /// <summary>
        ///     The lexical type of the atom
        /// </summary>
        internal AtomType Type { get; set; }

        /// <summary>
        ///     If the atom is a numerical input, stores the value when calculated
        /// </summary>
        internal object Inputvalue { get; set; }

        /// <summary>
        ///     If the atom is a function, store flags that determine behaviour
        /// </summary>
        internal Functions.Function Function { get; set; }

        /// <summary>
        ///     If the atom is an operator, store properties that determine behaviour and left/right children
        /// </summary>
        internal Operator Operator { get; set; }

        internal Atom()
        {
            Text = "";
            Type = AtomType.None;
        }

        /// <summary>
        ///     The string representation should just be the raw text of the atom
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Text;
        }

        /// <summary>
        ///     Steps a character from the raw input string and determines the type of Atom it belongs to
        /// </summary>
        /// <param name="character"></param>
        /// <returns></returns>
        internal static AtomType IdentifyType(char character)
        {
            // Any Unicode digit counts, but double.Parse later decides whether the text is a valid
            // number, e.g. "1.2.3" fails there.
            if (char.IsNumber(character) || character == '.') return AtomType.Number;
            // Case decides the role: lower-case letters form function names and upper-case letters
            // are single-letter inputs.
            if (char.IsLetter(character)) return char.IsLower(character) ? AtomType.Function : AtomType.Input;
            if (Operator.SupportedIdentifiers.Contains(character)) return AtomType.Operator;
            if (character == '(')                                  return AtomType.OpenBracket;
            if (character == ')')                                  return AtomType.CloseBracket;
            if (character == ',')                                  return AtomType.Comma;
            return AtomType.Unidentifiable;
        }

        /// <summary>
        ///     Calculate returns the numerical result of an atom
        ///     Inputs/Numbers: the value itself
        ///     Operators: calls operand's calculate
        ///     Functions: call's function's handler for calculation 
        /// </summary>
        /// <returns></returns>
        internal object Calculate()
        {
            switch (Type)
            {
                case AtomType.Number:
                    // Formulas are written with "." whatever the machine's language.
                    return double.Parse(Text, System.Globalization.CultureInfo.InvariantCulture);

                case AtomType.Input:
                    return Inputvalue;

                case AtomType.Operator:
                    return Operator.Calculate();

                case AtomType.Function:
                    return Function.Calculate();
            }

            throw new EquationException(Text + " does not have a value.");
        }
    }
}

/*
 * Parses a text formula into a tree of atoms and evaluates it. Setting Text clears IsDecoded.
 * DecodeEquationText then runs Atomise, Decompose and Recompose in that order, each step consuming
 * what the previous one built: characters become atoms, the atoms are reordered into a postfix
 * queue that keeps brackets and commas, and the queue is folded into a tree whose root is kept in
 * rootAtom. UpdateInputValue writes values into the decoded input atoms, and Calculate evaluates
 * the tree from its root. Until a decode succeeds, the input methods return false or throw, and
 * Calculate throws. Parse and evaluation errors surface as EquationException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ELNODOR.Equations.Functions;
using ELNODOR.VDAS.Utilities.Reflection;

namespace ELNODOR.Equations
{
    public class Equation
    {
        /// <summary>
        /// Becomes true only after all three decode steps have finished, and is reset by any change
        /// to Text, so it marks that atoms and rootAtom match the current text.
        /// </summary>
        public bool IsDecoded { get; private set; }

        private string _text;
        public string Text
        {
            get
            { return _text; }

            set
            {
                // Assigning identical text keeps the decoded state. Any real change forces a new
                // decode before inputs can be set or the equation calculated.
                if (_text == value)
                    return;

                _text = value;
                IsDecoded = false;
            }
        }

        /// <summary>
        /// Each Input atom is a single letter that is not lowercase, so its first character is the
        /// whole identifier. A letter used twice, as in A*A, appears once in the set. Before
        /// decoding this throws a plain Exception, not an EquationException.
        /// </summary>
        public HashSet<char> InputIdentifiersToHashSet()
        {
            if (!IsDecoded)
                throw new Exception(@"Cannot obtain Input Identifiers; Equation " + Text + " has not been decoded.");

            var identifiers = new HashSet<char>();

            foreach (var a in atoms)
                if (a.Type == Atom.AtomType.Input)
                    identifiers.Add(a.Text[0]);

            return identifiers;
        }

        /// <summary>
        /// The atom text is compared case-sensitively; before decoding the answer is false rather
        /// than an exception.
        /// </summary>
        public bool InputValueExists(string inputIdentifier)
        {
            if (!IsDecoded)
                return false;

            foreach (var atom in atoms)
                if (atom.Type == Atom.AtomType.Input && atom.Text == inputIdentifier)
                    return true;

            return false;
        }

        /// <summary>
        /// Every matching atom gets the value, because A*A+A yields three separate A atoms; the
        /// result is true if at least one matched. Values live on the atoms, so they are lost when
        /// a changed text is decoded into new atoms. They should be boxed doubles: functions reject
        /// other types and Operator.Calculate casts them directly.
        /// </summary>
        public bool UpdateInputValue(string inputIdentifier, object inputValue)
        {
            if (!IsDecoded)
                return false;

            var valueUpdated = false;
            foreach (var atom in atoms)
                if (atom.Type == Atom.AtomType.Input && atom.Text == inputIdentifier)
                {
                    atom.Inputvalue = inputValue;
                    valueUpdated = true;
                }

            return valueUpdated;
        }

        public void DecodeEquationText()
        {
            // Returns at once when already decoded. If any step throws, IsDecoded stays false and
            // the exception reaches the caller.
            if (IsDecoded)
                return;

            // Order matters: Decompose reads the list that Atomise fills, and Recompose drains the
            // queue that Decompose fills.
            Atomise();
            Decompose();
            Recompose();

            IsDecoded = true;
        }

        /// <summary>
        /// Only EquationException is turned into a false result with its message; any other
        /// exception still propagates.
        /// </summary>
        public bool TryDecodeEquationText(out string faultInfo)
        {
            try
            {
                DecodeEquationText();
                faultInfo = "";
                return true;
            }
            catch (EquationException ex)
            {
                faultInfo = ex.Message;
                return false;
            }
        }

        #region "        Private data        "

        /// <summary>
        /// atoms holds the tokens in text order, including brackets and '*' atoms that Atomise
        /// inserts. postfix holds the same atoms reordered by Decompose and is emptied again by
        /// Recompose.
        /// </summary>
        private List<Atom> atoms = new List<Atom>();
        private Queue<Atom> postfix = new Queue<Atom>();

        #endregion

        #region "        Private methods        "

        /// <summary>
        ///     Separates the raw string into basic text/operator 'atoms' according to a lexical scanner
        /// </summary>
        private void Atomise()
        {
            // Cleared first so atoms from an earlier text never carry over into this one.
            atoms.Clear();

            if (string.IsNullOrWhiteSpace(Text))
                throw new EquationException("Equation is empty");

            // Whitespace is removed and written back through the setter, so Text reads without
            // spaces afterwards; this is what lets "sin A" lex as sin followed by A.
            Text = Regex.Replace(Text, @"\s+", "");

            // Only the counts of '(' and ')' are compared here; their order is left to the later
            // stages.
            if (Text.Count(x => x == '(') != Text.Count(x => x == ')'))
                throw new EquationException("Equation contains un-closed brackets.");

            // Characters are scanned one at a time, and an atom keeps growing while the type stays
            // the same. Comma, bracket, operator and input atoms always end after one character,
            // so AB gives two inputs, while digits and dots accumulate into a number and lowercase
            // letters into a function name.
            var previousType = Atom.AtomType.None;
            var identifiedType = Atom.AtomType.None;
            var currentAtom = new Atom();
            // Set when a function without brackets is followed by a number or input; a ')' must
            // then be emitted right after that single atom is stored.
            var closeArgument = false;

            foreach (var c in Text)
            {
                identifiedType = Atom.IdentifyType(c);

                if (identifiedType == Atom.AtomType.Unidentifiable)
                    throw new EquationException("Unidentifiable character '" + c + "' in equation: \"" + Text + "\"");

                // Two adjacent commas, as in max(1,,2), are rejected outright.
                if (previousType == Atom.AtomType.Comma && identifiedType == Atom.AtomType.Comma)
                    throw new EquationException("Invalid equation with consecutive commas.");

                // The first character (previousType None) only starts an atom; after that, a type
                // change or a single-character type closes the current atom.
                if (previousType != Atom.AtomType.None)
                    if (previousType != identifiedType ||
                        previousType == Atom.AtomType.Comma ||
                        previousType == Atom.AtomType.OpenBracket ||
                        previousType == Atom.AtomType.CloseBracket ||
                        previousType == Atom.AtomType.Operator ||
                        previousType == Atom.AtomType.Input)
                    {
                        //  The new atom does not match the type of the last one, store and restart
                        currentAtom.Type = previousType;
                        atoms.Add(currentAtom);

                        //  The number or input just stored was a bracketless function argument: close it
                        if (closeArgument)
                        {
                            atoms.Add(new Atom { Type = Atom.AtomType.CloseBracket, Text = ")" });
                            closeArgument = false;
                        }

                        //  Insert a tet brackets if there aren't any and a function has been just been read
                        //  e.g. sin A convert to sin(A),    sin1 -> sin(1),    pi+1 -> pi()+1    etc
                        if (previousType == Atom.AtomType.Function && identifiedType != Atom.AtomType.OpenBracket)
                        {
                            atoms.Add(new Atom
                            {
                                Type = Atom.AtomType.OpenBracket,
                                Text = "("
                            });
                            // When a number or input follows, only '(' is emitted now, and the ')'
                            // waits for that one atom: sin12+1 becomes sin(12)+1. Anything else,
                            // as in pi+1, gets an empty () at once.
                            closeArgument = identifiedType == Atom.AtomType.Number || identifiedType == Atom.AtomType.Input;
                            if (!closeArgument)
                                atoms.Add(new Atom
                                {
                                    Type = Atom.AtomType.CloseBracket,
                                    Text = ")"
                                });
                        }

                        //  Check for multiplication of input/numbers by brackets or functions,
                        //  add insert a '*' operator if required
                        //  e.g. A2  A(2+1)  A*sin(1) A*max(1,2)
                        if (previousType == Atom.AtomType.Number ||
                            previousType == Atom.AtomType.Input ||
                            previousType == Atom.AtomType.CloseBracket)
                            if (identifiedType == Atom.AtomType.Number ||
                                identifiedType == Atom.AtomType.Input ||
                                identifiedType == Atom.AtomType.Function ||
                                identifiedType == Atom.AtomType.OpenBracket)
                            {
                                // This runs after any pending ')' has been added, so the '*' lands
                                // outside the function's brackets: sinAB yields sin ( A ) * B, and
                                // (1)(2) yields (1)*(2).
                                var multOp = new Atom
                                {
                                    Type = Atom.AtomType.Operator,
                                    Text = "*",
                                    Operator = new Operator('*')
                                };
                                atoms.Add(multOp);
                            }

                        currentAtom = new Atom();
                    }

                // An atom's Type is only assigned when it is stored, so during the scan
                // previousType is what records the current atom's type.
                currentAtom.Text += c;
                previousType = identifiedType;
            }

            // The loop never stores the final atom, so it is added here with the last character's
            // type, followed by any pending ')', as at the end of "cos A".
            currentAtom.Type = identifiedType;
            atoms.Add(currentAtom);
            if (closeArgument)
                atoms.Add(new Atom { Type = Atom.AtomType.CloseBracket, Text = ")" });

            //  Go through the atom list to identify any "-" operators that are actually "minus the following value"
            //  and not actually a subtraction. Also identify any empty inputs to function (which would be caused
            //  by an expression calling a function with no input arguments) 
            for (var index = 1; index < atoms.Count; index++)
            {
                //  Flag operators that do not have a left input, including a '-' at the start of the equation
                if (index <= 1 ||
                    atoms[index - 2].Type == Atom.AtomType.Comma ||
                    atoms[index - 2].Type == Atom.AtomType.OpenBracket ||
                    atoms[index - 2].Type == Atom.AtomType.Operator)
                    if (atoms[index - 1].Type == Atom.AtomType.Operator && atoms[index - 1].Text == "-" &&
                        (atoms[index].Type == Atom.AtomType.Number ||
                         atoms[index].Type == Atom.AtomType.Input ||
                         atoms[index].Type == Atom.AtomType.Function ||
                         atoms[index].Type == Atom.AtomType.OpenBracket))
                    {
                        // '_' is not in SupportedIdentifiers, so it cannot come from the text and
                        // only arises here. For 2*-3 the atoms are 2 * - 3; at index 3 the atom
                        // two places back is '*', so the '-' becomes '_'. A leading '-' is caught
                        // when index is 1.
                        atoms[index - 1].Text = "_";
                    }
            }
        }

        /// <summary>
        ///     Breaks the recognised 'atoms' down into Polish notation, in post-fit form, that more suitable for recomposing
        ///     back into an expression node tree.
        ///     https://en.wikipedia.org/wiki/Shunting-yard_algorithm
        /// </summary>
        private void Decompose()
        {
            // This is a shunting-yard variant: brackets and commas are queued along with values,
            // because Recompose uses them to find where function arguments and bracketed operands
            // begin and end. For example, max(1,2) produces the queue ( 1 , 2 ) max.
            postfix.Clear();

            var operatorStack = new Stack<Atom>();

            foreach (var atom in atoms)
                switch (atom.Type)
                {
                    case Atom.AtomType.Number:
                    case Atom.AtomType.Input:
                        postfix.Enqueue(atom);
                        break;

                    // The stack copy of '(' marks how far a later ')' or ',' may pop operators.
                    case Atom.AtomType.OpenBracket:
                        postfix.Enqueue(atom);
                        operatorStack.Push(atom);
                        break;

                    case Atom.AtomType.CloseBracket:
                        while (operatorStack.Count > 0 && operatorStack.Peek().Type != Atom.AtomType.OpenBracket)
                            postfix.Enqueue(operatorStack.Pop());

                        if (operatorStack.Count > 0 && operatorStack.Peek().Type == Atom.AtomType.OpenBracket)
                            operatorStack.Pop();

                        postfix.Enqueue(atom);

                        // With the matching '(' gone, a function left on top owns this bracket
                        // group. It is queued right after the ')', so Recompose meets it with its
                        // arguments already on the stack.
                        if (operatorStack.Count > 0 && operatorStack.Peek().Type == Atom.AtomType.Function)
                            postfix.Enqueue(operatorStack.Pop());

                        break;

                    // A comma flushes the operators of the argument it ends but leaves the '(' on
                    // the stack for the arguments that follow.
                    case Atom.AtomType.Comma:
                        while (operatorStack.Count > 0 && operatorStack.Peek().Type != Atom.AtomType.OpenBracket)
                            postfix.Enqueue(operatorStack.Pop());
                        postfix.Enqueue(atom);

                        break;

                    case Atom.AtomType.Function:
                        // ReflectiveEnumerator is tried first; RemoteFunctionStore is consulted
                        // only when that yields null. The instance stays on the atom and collects
                        // its arguments in Recompose.
                        atom.Function = ReflectiveEnumerator<Function>.InstanceOfChildByName(atom.Text);

                        if (atom.Function == null)
                            atom.Function = RemoteFunctionStore.GetRemoteFunction(atom.Text);

                        if (atom.Function == null)
                            throw new EquationException("Unknown Function \"" + atom.Text + "\"");

                        operatorStack.Push(atom);
                        break;

                    case Atom.AtomType.Operator:
                        // Every operator gets a fresh Operator from its first character, including
                        // '*' atoms built by Atomise and '_'. Popping stops at any non-operator
                        // such as '(' or a function. Equal precedence also pops, so one level
                        // groups left to right: 8-3-2 queues 8 3 - 2 - and evaluates as (8-3)-2.
                        atom.Operator = new Operator(atom.Text[0]);

                        //  Push onto the stack any previous operators while checking precedence
                        while (operatorStack.Count>0 
                            && operatorStack.Peek().Type == Atom.AtomType.Operator 
                            && atom.Operator.GetPrecedence() <= operatorStack.Peek().Operator.GetPrecedence())
                            postfix.Enqueue(operatorStack.Pop());

                        operatorStack.Push(atom);
                        break;

                    default:
                        throw new EquationException("Un-supported type");
                }

            //  Pop anything else of the stack, back into the postfix notation order
            while (operatorStack.Count > 0)
                postfix.Enqueue(operatorStack.Pop());
        }

        /// <summary>
        /// Replaced only when Recompose succeeds; Calculate evaluates from here.
        /// </summary>
        private Atom rootAtom { get; set; }

        /// <summary>
        ///     Reconstructs the equation from the postfix atom-queue into a tree of handleable nodes.
        /// </summary>
        private void Recompose()
        {
            // The queue is folded structurally, not numerically: values and brackets are pushed,
            // and each operator or function pops its operands and is pushed back as a subtree. For
            // (A+B)*2 the queue ( A B + ) 2 * ends as one '*' node whose inputA is the '+' subtree
            // and whose inputB is 2.
            var operationStack = new Stack<Atom>();
            while (postfix.Count > 0)
            {
                var current = postfix.Dequeue();
                if (current.Type == Atom.AtomType.Function)
                {
                    PopFunctionArguments(current, operationStack);
                    operationStack.Push(current);
                }
                else if (current.Type == Atom.AtomType.Operator)
                {
                    //  Do not pop a second input argument for a
                    //  numerically negated quantity
                    if (current.Text != "_")
                        current.Operator.inputB = PopNextOperatorArgument(current, operationStack);
                    // The left operand lies below the right one on the stack, so inputA is taken
                    // second.
                    current.Operator.inputA = PopNextOperatorArgument(current, operationStack);
                    operationStack.Push(current);
                }
                else
                {
                    operationStack.Push(current);
                }
            }

            // Copying a Stack enumerates it from top to bottom, so First() is the last atom
            // pushed; for (A+B) the list is ) + (.
            var atomList = new List<Atom>(operationStack);

            //  Catch equations that are enclosed by brackets only, e.g. (A+B)
            while (atomList.Count >= 3 &&
                   atomList.First().Type == Atom.AtomType.CloseBracket &&
                   atomList.Last().Type == Atom.AtomType.OpenBracket)
            {
                // Each pass strips one outer pair, so ((A)) (list ) ) A ( () reduces to A over two
                // passes.
                atomList.Remove(atomList.First());
                atomList.Remove(atomList.Last());
            }

            // If anything other than one atom remains, the tokens did not fold into a single tree;
            // rootAtom then keeps its previous value.
            if (atomList.Count != 1)
                throw new EquationException("Invalid equation " + Text);
            rootAtom = atomList[0];
        }

        /// <summary>
        ///     Reads the list of inputs into a function
        /// </summary>
        /// <param name="current"></param>
        /// <param name="stack"></param>
        private void PopFunctionArguments(Atom current, Stack<Atom> stack)
        {
            //  A function should have a close-bracket on top of the stack
            if (stack.Count > 0 && stack.Peek().Type == Atom.AtomType.CloseBracket)
            {
                //  Jump to the other end of the input list and work backwards
                var closeCount = 0;
                // The walk goes down from the ')' that closes the argument list, counting nested
                // brackets, and stops when the count is back to zero at the matching '('. Each
                // value, operator or function is inserted at the front of Inputs so the arguments
                // keep their written order, and commas are dropped. ( 1 , 2 ) max gives inputs [1,
                // 2], while ( ) pi gives none.
                do
                {
                    if (stack.Count == 0)
                        return;

                    if (stack.Peek().Type == Atom.AtomType.Number ||
                        stack.Peek().Type == Atom.AtomType.Input ||
                        stack.Peek().Type == Atom.AtomType.Operator ||
                        stack.Peek().Type == Atom.AtomType.Function)
                        current.Function.Inputs.Insert(0, stack.Pop());
                    else if (stack.Peek().Type == Atom.AtomType.CloseBracket)
                    {
                        closeCount++;
                        stack.Pop();
                    }
                    else if (stack.Peek().Type == Atom.AtomType.OpenBracket)
                    {
                        closeCount--;
                        stack.Pop();
                    }
                    else if (stack.Peek().Type == Atom.AtomType.Comma)
                    {
                        stack.Pop();
                    }
                    else
                    {
                        throw new EquationException("Invalid input " + stack.Peek().Text +
                                                    " to function " + current.Text);
                    }
                } while (closeCount > 0 && stack.Count > 0);
            }
        }

        /// <summary>
        ///     Pops the top value from the stack onto the input argument of an operator.
        ///     A single input arg should also pop a bracket wrapped value (which only occurs for the '_' negative operator)
        /// </summary>
        /// <param name="current"></param>
        /// <param name="stack"></param>
        /// <returns></returns>
        private Atom PopNextOperatorArgument(Atom current, Stack<Atom> stack)
        {
            // Exactly one value, operator or function is taken, together with any brackets wrapped
            // around it: with ) + ( on top, all three are popped and '+' is returned. The loop
            // continues only while a ')' is unmatched, so a bare value ends it at once. A comma, a
            // second value inside the same brackets or an empty () raises an EquationException.
            Atom ret = null;
            var closeCount = 0;
            do
            {
                if (stack.Count <= 0)
                    throw new EquationException("Could not find input argument to operator " + current.Text);

                if (stack.Peek().Type == Atom.AtomType.Number ||
                    stack.Peek().Type == Atom.AtomType.Input ||
                    stack.Peek().Type == Atom.AtomType.Operator ||
                    stack.Peek().Type == Atom.AtomType.Function)
                    if (ret == null)
                        ret = stack.Pop();
                    else
                        throw new EquationException("Multiple inseparable input agruments " + ret.Text +
                                                    " and " + stack.Peek().Text + " to operator " + current.Text);
                else if (stack.Peek().Type == Atom.AtomType.CloseBracket)
                {
                    closeCount++;
                    stack.Pop();
                }
                else if (stack.Peek().Type == Atom.AtomType.OpenBracket)
                {
                    closeCount--;
                    stack.Pop();
                }
                else
                    throw new EquationException("Invalid input " + stack.Peek().Text
                                                + " to operator " + current.Text);
            } while (closeCount > 0);

            if (ret == null)
                throw new EquationException("Missing argument to operator " + current.Text);

            return ret;
        }

        #endregion

        #region "        Calculation        "

        /// <summary>
        /// Nothing is cached: each call evaluates every node again with the input values last
        /// stored. The over-time functions keep their own state between calls.
        /// </summary>
        public object Calculate()
        {
            if (!IsDecoded)
                throw new EquationException("Cannot calculate equation that has not been decoded");
            if (rootAtom == null)
                throw new EquationException("Cannot calculate invalid equation");
            return rootAtom.Calculate();
        }

        /// <summary>
        /// Only EquationException gives false with a null answer; other exceptions propagate, such
        /// as those from casting an input value that is not a double.
        /// </summary>
        public bool TryCalculate(out object answer, out string faultInfo)
        {
            try
            {
                answer = Calculate();
                faultInfo = "";
                return true;
            }
            catch (EquationException ex)
            {
                answer = null;
                faultInfo = ex.Message;
                return false;
            }
        }

        #endregion
    }
}

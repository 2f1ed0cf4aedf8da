/*
 * Exercises the equation engine end to end: text is set, decoded into identifiers and operations,
 * inputs are assigned by single-letter name, and Calculate or TryCalculate gives the value. The
 * tests pin down precedence and associativity, implicit multiplication, built-in and registered
 * functions, culture-independent numbers, state kept across calculations and how bad text fails.
 * Decoding must come before UpdateInputValue, because an undecoded equation has no inputs to
 * update.
 */
using System;
using System.Linq;
using ELNODOR.Equations;
using ELNODOR.Equations.Functions;
using Xunit;

namespace Tests
{
    public class EquationTests
    {
        /// <summary>
        /// Decodes first, since UpdateInputValue returns false before decoding. Every given input
        /// must appear in the text, or the assertion fails. The cast relies on Calculate returning
        /// a boxed double.
        /// </summary>
        static double Eval(string text, params (string, double)[] inputs)
        {
            var eq = new Equation { Text = text };
            eq.DecodeEquationText();
            foreach (var (name, value) in inputs)
                Assert.True(eq.UpdateInputValue(name, value));
            return (double)eq.Calculate();
        }

        [Fact]
        public void Gt100rsAirVelocityFormulaEvaluates()
        {
            // With A=101325, B=20 and C=-500, abs turns C into 500 and B+273.15 gives 293.15, so
            // the result is sqrt(1000/(101325/(287*293.15))).
            var eq = new Equation { Text = "sqrt((2*abs(C))/(A/(287*(B+273.15))))" };
            Assert.True(eq.TryDecodeEquationText(out string fault), fault);
            // The identifiers come back as a set, so they are sorted before being compared with A,
            // B, C.
            Assert.Equal(new[] { 'A', 'B', 'C' }, eq.InputIdentifiersToHashSet().OrderBy(c => c));
            eq.UpdateInputValue("A", 101325.0);
            eq.UpdateInputValue("B", 20.0);
            eq.UpdateInputValue("C", -500.0);
            Assert.True(eq.TryCalculate(out object answer, out fault), fault);
            double expected = Math.Sqrt(2 * 500.0 / (101325.0 / (287 * 293.15)));
            Assert.Equal(expected, (double)answer, 9);
        }

        /// <summary>
        /// 2^3^2 giving 64 means ^ groups to the left ((2^3)^2 and not 2^9=512), and -2^2 giving 4
        /// means unary minus binds tighter than ^. 10-4-3=3 and 8/4/2=1 show left grouping for -
        /// and /.
        /// </summary>
        [Theory]
        [InlineData("2+3*4", 14)]
        [InlineData("2^3^2", 64)]
        [InlineData("-2^2", 4)]
        [InlineData("10-4-3", 3)]
        [InlineData("8/4/2", 1)]
        [InlineData("2(3+1)", 8)]
        [InlineData("(1+1)(2+1)", 6)]
        [InlineData("2pi", 2 * Math.PI)]
        public void PrecedenceUnaryMinusAndImplicitMultiplication(string text, double expected)
        {
            Assert.Equal(expected, Eval(text), 9);
        }

        [Fact]
        public void InputsMultiplyImplicitly()
        {
            // Both juxtaposition and a space multiply: with A=2 and B=3, 2*2*3 gives 12.
            Assert.Equal(12, Eval("2A B", ("A", 2.0), ("B", 3.0)), 9);
        }

        /// <summary>
        /// round(2.5) giving 2 shows halves rounding to even, and sqrt16 and 2sqrt9 show a function
        /// taking the following number without parentheses.
        /// </summary>
        [Theory]
        [InlineData("average(1,2,6)", 3)]
        [InlineData("max(1,7,3)", 7)]
        [InlineData("min(4,2,9)", 2)]
        [InlineData("log(1000)", 3)]
        [InlineData("ln(exp(2))", 2)]
        [InlineData("round(2.5)", 2)]
        [InlineData("cos(0)+sin(0)+tanh(0)", 1)]
        [InlineData("sqrt16+1", 5)]
        [InlineData("2sqrt9", 6)]
        public void BuiltInFunctionsAreFoundByName(string text, double expected)
        {
            Assert.Equal(expected, Eval(text), 9);
        }

        [Fact]
        public void MaxAndMinOverTimeKeepTheirStateAcrossCalculations()
        {
            var max = new Equation { Text = "maxovertime(A)" };
            var min = new Equation { Text = "minovertime(A)" };
            max.DecodeEquationText();
            min.DecodeEquationText();
            // After the inputs 3, 9 and 1 the last input is 1, yet the running maximum stays 9,
            // because each Calculate updates state held by the decoded equation.
            double lastMax = 0, lastMin = 0;
            foreach (var v in new[] { 3.0, 9.0, 1.0 })
            {
                max.UpdateInputValue("A", v);
                min.UpdateInputValue("A", v);
                lastMax = (double)max.Calculate();
                lastMin = (double)min.Calculate();
            }
            Assert.Equal(9, lastMax);
            Assert.Equal(1, lastMin);

            // The same text keeps the running state; a new text starts afresh.
            max.Text = "maxovertime(A)";
            Assert.True(max.IsDecoded);
            max.Text = "maxovertime(A)+0";
            Assert.False(max.IsDecoded);
        }

        [Theory]
        [InlineData("nosuchfunction(1)")]
        [InlineData("(1+2")]
        [InlineData("1+*2")]
        public void BadTextEndsInEquationExceptionAndFalseTry(string text)
        {
            // A fault may surface while decoding or only while calculating. Either way the Try
            // form yields a non-empty message and the throwing form raises EquationException.
            var eq = new Equation { Text = text };
            bool decoded = eq.TryDecodeEquationText(out string fault);
            if (decoded)
            {
                Assert.False(eq.TryCalculate(out _, out fault));
                Assert.Throws<EquationException>(() => eq.Calculate());
            }
            else
                Assert.Throws<EquationException>(() => eq.DecodeEquationText());
            Assert.False(string.IsNullOrEmpty(fault));
        }

        [Fact]
        public void NumbersReadWithAPointUnderACommaCulture()
        {
            // de-DE uses a comma as its decimal separator, yet 273.15 must still read as 273.15
            // (20 + 273.15 = 293.15). The finally block restores the thread's culture for later
            // tests.
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                Assert.Equal(293.15, Eval("A+273.15", ("A", 20.0)), 9);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void UpdatingAnAbsentInputReturnsFalse()
        {
            // Before decoding, not even A exists. After decoding, B is refused because the text
            // never names it.
            var eq = new Equation { Text = "A+1" };
            Assert.False(eq.UpdateInputValue("A", 1.0));
            eq.DecodeEquationText();
            Assert.False(eq.UpdateInputValue("B", 1.0));
        }

        [Fact]
        public void RegisteredRemoteFunctionIsCalledByName()
        {
            // The registration is static, so hypot stays available to later tests in the process.
            // The delegate receives the arguments as objects: 3 and 4 give 5.
            RemoteFunctionStore.AddRemoteFunction("hypot", inputs => Math.Sqrt(inputs.Sum(i => (double)i * (double)i)));
            Assert.Equal(5, Eval("hypot(A,4)", ("A", 3.0)), 9);
        }
    }
}

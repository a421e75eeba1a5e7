/*
 * Parses mission control expression strings and checks their values: operator precedence, left
 * grouping, unary minus, comparisons giving 1 or 0, entity paths as operands, assignment, and what
 * malformed input yields.
 */
using EvteLio.MissionControlSystem;
using Xunit;

namespace Game.Tests.Scripting
{
    public class ExpressionTests
    {
        /// <summary>
        /// Precedence and grouping traced: 2 + 3 * 4 = 2 + 12 = 14, and 10-2-3 = (10-2)-3 = 5,
        /// where right grouping would give 11.
        /// </summary>
        [Theory]
        [InlineData("2 + 3 * 4", 14)]
        [InlineData("(1+(2*3))*2", 14)]
        [InlineData("10-2-3", 5)]
        [InlineData("3*-2", -6)]
        [InlineData("1+2>2", 1)]
        [InlineData("3!=3", 0)]
        [InlineData("1.5*2", 3)]
        [InlineData("SpaceMarines.InPlayCount*2", 10)]
        public void EvaluatesArithmeticAndComparisons(string text, float expected)
        {
            // In this freshly started mission SpaceMarines.InPlayCount reads 5, so its case gives
            // 10.
            ScriptedMission.Start();

            Assert.Equal(expected, Expression.Parse(text).Value);
        }

        [Fact]
        public void AssignmentWritesTheEntityOnTheLeftButNotAConstant()
        {
            ScriptedMission.Start();

            Assert.Equal(5, Expression.Parse("Var4=2+3").Execute());
            Assert.Equal(5, ScriptedMission.Value("Var4"));

            // True is a constant entity, so assigning 0 to it leaves it at 1.
            Expression.Parse("True=0").Execute();
            Assert.Equal(1, ScriptedMission.Value("True"));
        }

        [Fact]
        public void MalformedExpressionsFailAsTheCodeSays()
        {
            ScriptedMission.Start();

            Assert.Null(Expression.Parse(""));
            // "<=" is no operator: the left value passes through.
            Assert.Equal(2, Expression.Parse("2<=3").Value);
        }
    }
}

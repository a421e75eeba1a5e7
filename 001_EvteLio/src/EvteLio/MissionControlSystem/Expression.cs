using System.Collections.Generic;
using System.Globalization;
using UnityEngine;


namespace EvteLio.MissionControlSystem
{
	/// <summary>
	/// Parsed arithmetic, comparison and assignment expression, kept as parallel lists of values
	/// and operators.
	/// </summary>
	public class Expression : IExpressionValue
	{
		/// <summary>
		/// Dictionary specifying a preferenace for each operator. (Multiply first, then add, for example)
		/// </summary>
		private static Dictionary<string, int> operatorWeights;
		/// <summary>
		/// Every operator at index i in <see cref="operators"/> should be used to combine value at i-1 and value at i in this list.
		/// </summary>
		private List<IExpressionValue> values = new List<IExpressionValue>();

		/// <summary>
		/// Every Operator at index i in <see cref="operators"/> should be used to combine IExpressionValue at i-1 and 
		/// IExpressionValue at i in <see cref="values"/>
		/// </summary>
		private List<Operator> operators = new List<Operator>();

		private static readonly char[] operatorChars = {'+', '-', '/', '*', '=', '<', '>', '!'};
		private static readonly char[] parentheses = {'(', ')'};

		/// <summary>
		/// Parse a string expression. Has to be the right string format. "(2 + 3) - 4 > 1"
		/// </summary>
		/// <param name="expressionString">String to be parsed</param>
		/// <returns>Parsed expression.</returns>
		public static Expression Parse(string expressionString)
		{
			// Null and empty input give a null expression rather than an empty one.
			if (expressionString == null || expressionString == string.Empty)
				return null;

			// Trim spaces
			expressionString = expressionString.Replace(" ", string.Empty);

			// Add add symbol to the first element if no other symbol exists at the beginning.
			if (expressionString.IndexOfAny(new[] { '=', '!', '+' }, 0) != 0)
				expressionString = "+" + expressionString;

			var resultExpression = new Expression();

			// Current position in string. Is set to the end of the previous value.
			var opStartPos = 0;

			// Current position in string. Is set to the end of the operator.
			var opEndPos = 0;
			for (int i = 0; i < expressionString.Length; )
			{
				// Extract and get the next operator.
				string opStr = string.Empty;
				// Because spaces are removed, "a-1" and "a - 1" parse the same, and a hyphen
				// inside a path name is read as subtraction.
				opStartPos = getNextOp(expressionString, i, ref opStr);
				opEndPos = opStartPos + opStr.Length;

				// Extract the next value as string.
				string valStr = string.Empty;

				// check if we need to calculate an inner expression in parentheses.
				if (expressionString[opEndPos] == '(')
				{
					// Search until the matching closing parenthesis
					i = findEndParentheses(expressionString, opEndPos) + 1;
					// Get all strings in the parentheses as the current value string
					valStr = expressionString.Substring(opEndPos, i - opEndPos);
				}
				else
				{
					string nextOpStr = string.Empty;
					// Searching from opEndPos + 1 skips the value's first character, so a sign
					// directly after an operator, as in "3*-2", stays part of the number.
					i = getNextOp(expressionString, opEndPos + 1, ref nextOpStr);
					
					if (nextOpStr == string.Empty)
					{
						// Last part of expresssion, take string to end of string
						valStr = expressionString.Substring(opEndPos);
						// End of string
						i = expressionString.Length;
					}
					else
					{
						// Get the rest up to the next operator
						valStr = expressionString.Substring(opEndPos, i - opEndPos);
					}
				}

				IExpressionValue value;
				// A value that starts with "(" is parsed recursively, without its outer
				// parentheses.
				if (valStr[0] == '(')
				{
					// Remove parentheses and parse new Expression in parentheses
					valStr = valStr.Substring(1, valStr.Length - 2);
					value = Parse(valStr);
				}
				else
				{
					float valFloat;
					// Invariant culture keeps "1.5" parsing the same on every system locale;
					// anything that is not a number becomes an entity path.
					if (float.TryParse(valStr, NumberStyles.Any, CultureInfo.InvariantCulture, out valFloat))
					{
						value = new ExpressionValue();
						value.Value = valFloat;
					}
					else
					{
						value = new EntityValueReference() { Path = valStr };
					}
				}
					
				// Append the value
				resultExpression.Append(value, OperatorStringToOperator(opStr));
			
				opStartPos = i;
			}

			return resultExpression;
		}
		private static int getNextOp(string expr, int cursor, ref string opStr)
		{
			// The operator found includes an optional trailing "=", so "==", "!=", "<=" and ">="
			// come out as two-character strings; only "==" and "!=" map to known operators.
			int opStartPos = expr.IndexOfAny(operatorChars, cursor);

			// Extract the next operator.
			opStr = string.Empty;
			if (opStartPos > -1)
			{
				opStr = string.Empty + expr[opStartPos];
				// Extract possible second char if
				if (opStartPos + 1 < expr.Length && expr[opStartPos + 1] == '=')
					opStr += "=";
			}

			return opStartPos;
		}

		private static int findEndParentheses(string str, int start)
		{
			// Finds the next parenthesis after start. A nested "(" needs two recursive steps: one
			// to its own close, one to the next close.
			int pos = str.IndexOfAny(parentheses, start + 1);

			// If is is open parenthese, we need to find two closing ones.
			if (str[pos] == '(')
			{
				pos = findEndParentheses(str, pos);
				pos = findEndParentheses(str, pos);
			}

			return pos;
		}

		/// <summary>
		/// Calcululate the result of the expression
		/// </summary>
		/// <returns>Float result of the calculation</returns>
		public float Value
		{
			get
			{
				int index = 0;
				return calc(ref index);
			}
			set
			{
				// Make sure formula is empty and after setting the value it keeps the value, which is set
				values = new List<IExpressionValue>();
				operators = new List<Operator>();
				ExpressionValue expressionValue = new ExpressionValue();
				expressionValue.Value = value;
				// Equal is stored at index 0; calc never reads the operator of the first value, so
				// it only marks the slot.
				this.Append(expressionValue, Operator.Equal);
			}
		}

		/// <summary>
		/// Calcululate the result of the expression
		/// </summary>
		/// <returns>Float result of the calculation</returns>
		public float Execute()
		{
			int index = 0;
			return this.calc(ref index);
		}

		/// <summary>
		/// String representation of expression to be displayed or saved into a xml document.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			string returnString = string.Empty;
			// operators[0] is never printed, so the implicit leading "+" added by Parse does not
			// come back in the string.
			for (var i = 0; i < values.Count; i++)
			{
				if (i > 0)
					returnString += OperatorToString(operators[i]);
				if (values[i] is Expression)
				{
					// Nested expressions regain their parentheses, so the output can be parsed
					// again.
					returnString += "(" + values[i] + ")";
				}
				else
				{
					returnString += values[i];
				}
			}
			return returnString;
		}

		/// <summary>
		/// Append a value to the expression. Your value will be after the last value in the expression.
		/// </summary>
		/// <param name="value">Value to append, can be <see cref="Expression"/> or <see cref="ExpressionValue"/></param>
		/// <param name="op">Operator to apply for this addition to the whole expression</param>
		public void Append(IExpressionValue value, Operator op)
		{
			values.Add(value);
			operators.Add(op);
		}

		/// <summary>
		/// Insert a new value at the specific place in the expression. Use with caution.
		/// </summary>
		/// <param name="index">Index for the new slot to be put in.</param>
		/// <param name="value">Value to put in (can be an <see cref="Expression"/> or <see cref="ExpressionValue"/>)</param>
		/// <param name="op">Operator to apply for this addition to the whole expression</param>
		public void Insert(int index, IExpressionValue value, Operator op)
		{
			values.Insert(index, value);
			operators.Insert(index, op);
		}

		/// <summary>
		/// Basically just GetValue() from list
		/// </summary>
		/// <returns>IExpressionValue array of this expression.</returns>
		public IExpressionValue[] GetValues()
		{
			return values.ToArray();
		}

		/// <summary>
		/// Basically just GetValue() from list
		/// </summary>
		/// <returns>Operator array of this expression.</returns>
		public Operator[] GetOperators()
		{
			return operators.ToArray();
		}

		/// <summary>
		/// Walks values left to right. getNextValue folds each run of * and / before + and - apply.
		/// Example: "+2+3*4" gives 2, then 3*4 = 12, then 14.
		/// </summary>
		private float calc(ref int index)
		{
			float value = getNextValue(ref index, true);

			while (index < values.Count)
			{
				int opIndex = index;
				float nextValue = getNextValue(ref index);

				if (operators[opIndex] == Operator.Equal)
				{
					// Assignment writes into the value to the left, so that value must be
					// settable, such as an entity reference. A constant only changes its own copy.
					values[opIndex - 1].Value = nextValue;
					value = nextValue;
				}
				else
				{
					value = Calculate(value, operators[opIndex], nextValue);
				}
			}

			return value;
		}

		// This function is used by function 'calc'.
		private float getNextValue(ref int index)
		{
			return getNextValue(ref index, false);
		}

		// calculates the next isolated calculation
		private float getNextValue(ref int index, bool first)
		{
			float value = values[index].Value;

			// Last value
			if (index + 1 == values.Count)
			{
				index++;
				return value;
			}

			// A comparison's right side is evaluated through calc, so it takes in everything after
			// it. "a+1>b+2" compares a+1 with b+2.
			if (operatorType(operators[index]) == 2 && !first)
				return calc(ref index);

			index++;
			int operatorBefore = operatorType(operators[index]);
			// No need to calculate until operator before is weak.
			if (operatorBefore == 1)
			{
				// Folds consecutive * and / onto the current value. Example: "+8/2*3" gives 8/2 =
				// 4, then 4*3 = 12.
				while (operatorBefore == 1)
				{
					value = Calculate(value, operators[index], values[index].Value);

					index++;
					// Check for last operator
					if (index == values.Count)
						break;

					operatorBefore = operatorType(operators[index]);
				}
			}

			return value;
		}

		/// <summary>
		/// Get the type of operator. Is it "+", "-", "*", "/" or a comparison operator ("==", "!=",">", "<").
		/// </summary>
		/// <returns>0 is for "+" or "-", 1 is for "*" or "/", 2 is for all comparison operators</returns>
		private int operatorType(Operator op)
		{
			switch (op)
			{
				case Operator.Add:
				case Operator.Subtract:
					return 0;
				case Operator.Multiply:
				case Operator.Divide:
					return 1;
			}

			// Equal, None and all comparisons share the lowest-precedence group.
			return 2;
		}

		/// <summary>
		/// Simple calculation of two NumericEntity values.
		/// </summary>
		/// <returns>Float value of the calculation.</returns>
		public static float Calculate(float firstValue, Operator operatorType, float secondValue)
		{
			switch (operatorType)
			{
				case Operator.Add:
					firstValue += secondValue;
					break;
				case Operator.Subtract:
					firstValue -= secondValue;
					break;
				case Operator.Divide:
					// Float division by zero gives infinity or NaN and does not throw.
					firstValue /= secondValue;
					break;
				case Operator.Multiply:
					firstValue *= secondValue;
					break;
				case Operator.LessThan:
					// Comparisons give 1 for true and 0 for false, so they can be used inside
					// arithmetic.
					return firstValue < secondValue ? 1 : 0;
				case Operator.GreaterThan:
					return firstValue > secondValue ? 1 : 0;
				case Operator.Equal:
					// Yeah it's an assignment
					firstValue = secondValue;
					break;
				case Operator.EqualTest:
					// Equality uses Mathf.Approximately, so values that differ only by a small
					// float error compare as equal.
					return Mathf.Approximately(firstValue, secondValue) ? 1 : 0;
				case Operator.NotEqual:
					return Mathf.Approximately(firstValue, secondValue) ? 0 : 1;
			}

			return firstValue;
		}

		public static string OperatorToString(Operator op)
		{
			switch (op)
			{
				case Operator.Add:
					return "+";
				case Operator.Subtract:
					return "-";
				case Operator.Multiply:
					return "*";
				case Operator.Divide:
					return "/";
				case Operator.LessThan:
					return "<";
				case Operator.GreaterThan:
					return ">";
				case Operator.Equal:
					return "=";
				case Operator.EqualTest:
					return "==";
				case Operator.NotEqual:
					return "!=";
			}

			return string.Empty;
		}

		public static Operator OperatorStringToOperator(string op)
		{
			switch (op)
			{
				case "+":
					return Operator.Add;
				case "-":
					return Operator.Subtract;
				case "*":
					return Operator.Multiply;
				case "/":
					return Operator.Divide;
				case "<":
					return Operator.LessThan;
				case ">":
					return Operator.GreaterThan;
				case "=":
					return Operator.Equal;
				case "==":
					return Operator.EqualTest;
				case "!=":
					return Operator.NotEqual;
			}

			// Unknown operator strings map to None, which Calculate passes through unchanged as
			// the left value.
			return Operator.None;
		}
	}
}

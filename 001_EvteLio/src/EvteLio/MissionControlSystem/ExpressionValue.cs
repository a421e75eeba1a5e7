/*
 * Holds a plain float used as a leaf operand inside Expression.
 */
namespace EvteLio.MissionControlSystem
{
	public class ExpressionValue : IExpressionValue
	{
		/// <summary>
		/// Float value.
		/// </summary>
		public float Value { get; set; }

		public override string ToString()
		{
			return Value.ToString();
		}
	}
}

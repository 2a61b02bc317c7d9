/*
 * Holds one property name, value and operator triple that cannot change after construction. The
 * constructor rejects a null or empty property name, a null value and the None operator, so every
 * instance has all three set.
 */
using System;

namespace KepCurve.ObjectListView
{
	/// <summary>
	/// Represents an operator in a relational expression
	/// </summary>
	public enum RelationalOperator
	{
		/// <summary>
		/// Placeholder meaning no operator; RelationalExpression refuses it.
		/// </summary>
		None,
		Equal,
		GreaterThan,
		LessThan,
		GreaterOrEqualThan,
		LessOrEqualThan,
		NotEqual
	}
	internal class RelationalExpression
	{
		private string prop;
		private string value;
		private RelationalOperator op;
		public RelationalOperator Operator
		{
			get { return op; }
		}
		public string PropertyName
		{
			get { return prop; }
		}
		public string Value
		{
			get { return value; }
		}
		public RelationalExpression(string prop, string value, RelationalOperator op)
		{
			if (prop == null) throw new ArgumentNullException("prop");
			if (prop == "") throw new ArgumentException("prop");
			if (value == null) throw new ArgumentNullException("value");
			if (op == RelationalOperator.None) throw new ArgumentException("op");
			this.prop = prop;
			this.value = value;
			this.op = op;
		}
	}
}

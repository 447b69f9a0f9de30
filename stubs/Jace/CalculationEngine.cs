// Stand-in for Jace.NET (its CalculationEngine), which no registry serves here: Calculate only.
// Variable names are matched without regard to case, as Jace does by default; the arithmetic is
// handed to System.Data's expression evaluator (DataTable.Compute).
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Jace
{
	public class CalculationEngine
	{
		public double Calculate(string formula, Dictionary<string, double> variables)
		{
			var values = (variables ?? new Dictionary<string, double>()).ToDictionary(pair => pair.Key.ToLowerInvariant(), pair => pair.Value);
			string expression = Regex.Replace(formula, @"[A-Za-z_][A-Za-z0-9_]*", match => values.TryGetValue(match.Value.ToLowerInvariant(), out double value) ? "(" + value.ToString("R", CultureInfo.InvariantCulture) + ")" : match.Value);
			using (DataTable table = new DataTable())
				return System.Convert.ToDouble(table.Compute(expression, null), CultureInfo.InvariantCulture);
		}
	}
}

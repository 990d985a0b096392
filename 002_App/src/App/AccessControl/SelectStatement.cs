using System.Collections.Generic;

namespace App.AccessControl
{
	/// <summary>A SELECT built from a base query, its conditions as ProcedureCommand joins them, and an ordering.</summary>
	public class SelectStatement : ProcedureCommand
	{
		private List<string> m_aOrder = new List<string>();

		public SelectStatement(string query) : base(query)
		{
		}

		public void AddWhere(string condition)
		{
			this.AddParam(condition);
		}

		public void AddOrderBy(string order)
		{
			this.m_aOrder.Add(order);
		}

		public override string ToString()
		{
			string text = base.ToString().TrimEnd();
			if (this.m_aOrder.Count > 0)
			{
				text += " ORDER BY " + string.Join(", ", this.m_aOrder.ToArray());
			}
			return text;
		}
	}
}

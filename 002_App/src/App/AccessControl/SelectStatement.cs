using System.Collections.Generic;

namespace App.AccessControl
{
	/// <summary>A SELECT built from a base query, conditions joined by AND, and an ordering.</summary>
	public class SelectStatement
	{
		private string m_sQuery;

		private List<string> m_aConditions = new List<string>();

		private List<string> m_aOrder = new List<string>();

		public SelectStatement(string query)
		{
			this.m_sQuery = query;
		}

		public void AddWhere(string condition)
		{
			this.m_aConditions.Add(condition);
		}

		public void AddOrderBy(string order)
		{
			this.m_aOrder.Add(order);
		}

		public override string ToString()
		{
			string text = this.m_sQuery;
			if (this.m_aConditions.Count > 0)
			{
				text += " WHERE " + string.Join(" AND ", this.m_aConditions.ToArray());
			}
			if (this.m_aOrder.Count > 0)
			{
				text += " ORDER BY " + string.Join(", ", this.m_aOrder.ToArray());
			}
			return text;
		}
	}
}

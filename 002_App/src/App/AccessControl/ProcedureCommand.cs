/*
 * Builds a command string from a procedure name, an optional parameter list and an optional list
 * of data ranges. Both lists are created on first add. ToString appends the parameters and then
 * the ranges, so the order of the adds is kept. An empty list adds nothing, not even its prefix.
 */
using System.Collections;
using System.Text;

namespace App.AccessControl
{
	public class ProcedureCommand
	{
		private string m_sProc;

		private ArrayList m_aParams;

		private ArrayList m_aDataRanges;

		public ProcedureCommand(string p_sProc)
		{
			this.m_sProc = p_sProc;
		}

		public void AddParam(string p_sParam)
		{
			if (this.m_aParams == null)
			{
				this.m_aParams = new ArrayList();
			}
			this.m_aParams.Add(p_sParam);
		}

		public void AddDataRange(string p_sParam)
		{
			if (this.m_aDataRanges == null)
			{
				this.m_aDataRanges = new ArrayList();
			}
			this.m_aDataRanges.Add(p_sParam);
		}

		private void AppendParams(StringBuilder p_sb)
		{
			if (this.m_aParams != null && this.m_aParams.Count > 0)
			{
				p_sb.Append(Strings.Messages.ParamsPrefix());
				int num = 0;
				// With params a and b, the output is ParamsPrefix, a, Separator, ParamSeparator,
				// b, Separator; every parameter, the last included, is followed by Separator.
				foreach (string str in this.m_aParams)
				{
					if (num > 0)
					{
						p_sb.Append(Strings.Messages.ParamSeparator());
					}
					p_sb.Append(str).Append(Strings.Messages.Separator());
					num++;
				}
			}
		}

		private void AppendDataRanges(StringBuilder p_sb)
		{
			if (this.m_aDataRanges != null && this.m_aDataRanges.Count > 0)
			{
				p_sb.Append(Strings.Messages.DataRangePrefix());
				int num = 0;
				// Ranges get DataRangeSeparator only between items, with nothing after the last
				// one.
				foreach (string str in this.m_aDataRanges)
				{
					if (num > 0)
					{
						p_sb.Append(Strings.Messages.DataRangeSeparator());
					}
					p_sb.Append(str);
					num++;
				}
			}
		}

		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder(this.m_sProc);
			this.AppendParams(stringBuilder);
			this.AppendDataRanges(stringBuilder);
			return stringBuilder.ToString();
		}
	}
}

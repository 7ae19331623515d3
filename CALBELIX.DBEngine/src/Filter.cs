/*
 * Holds one field, value and comparison condition; DBReader's filtered methods require every
 * condition in an array to hold.
 */
namespace CALBELIX.DBEngine
{
	public struct DBFilter
	{
		public string Fieldname;
		public string Value;
		public DBFilterType Type;

		public DBFilter(string fieldname, string value, DBFilterType type)
		{
			this.Fieldname = fieldname;
			this.Value = value;
			this.Type = type;
		}

		public override string ToString()
		{
			return "[" + Fieldname + "] = '" + Value + "'";
		}
	}
}

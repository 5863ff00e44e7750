// Stand-in for the Microsoft.Web.UI.WebControls library: only the members this site calls.
namespace Microsoft.Web.UI.WebControls
{
	/// <summary>Inline CSS of a tab or toolbar item, kept as one "name:value;" string.</summary>
	public class CssCollection
	{
		private string text = "";

		public string CssText
		{
			get { return text; }
			set { text = value == null ? "" : value; }
		}

		public void Add(string name, string value)
		{
			if (text.Length > 0 && !text.TrimEnd().EndsWith(";")) text += ";";
			text += name + ":" + value + ";";
		}
	}
}

// A fix for the host, not part of the library this project stands in for: Mono's DataGrid saves
// its control style (border, colours set after the page started tracking view state) in the slot
// of its view state that its LoadViewState reads as data-source columns, and the next postback
// fails with InvalidCastException. web.config maps asp:DataGrid to this class, which keeps the
// control style apart.
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Backup.Host
{
	public class HostDataGrid : DataGrid
	{
		protected override object SaveViewState()
		{
			object[] state = base.SaveViewState() as object[];
			if (state == null || state.Length < 10 || state[9] == null || state[9] is object[])
				return state;
			object style = state[9];
			state[9] = null;
			return new Pair(state, style);
		}

		protected override void LoadViewState(object savedState)
		{
			Pair pair = savedState as Pair;
			if (pair == null)
			{
				base.LoadViewState(savedState);
				return;
			}
			base.LoadViewState(pair.First);
			((IStateManager)ControlStyle).LoadViewState(pair.Second);
		}
	}
}

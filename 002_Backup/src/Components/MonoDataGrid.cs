using System.Web.UI.WebControls;

namespace Backup.Components
{
	/// <summary>
	/// Host fix, not part of the console: Mono's DataGrid (6.8) saves its control style (the
	/// border colour a page sets) in view-state slot 9 but reads slot 9 back as its generated
	/// columns, so a grid that keeps view state throws InvalidCastException on every postback.
	/// A page whose grid keeps view state declares it as this class, which keeps the style in a
	/// slot of its own.
	/// </summary>
	public class MonoDataGrid : DataGrid
	{
		protected override object SaveViewState()
		{
			object[] state = (object[])base.SaveViewState();
			object[] moved = new object[state.Length + 1];
			state.CopyTo(moved, 0);
			moved[state.Length] = state[9];
			moved[9] = null;
			return moved;
		}

		protected override void LoadViewState(object savedState)
		{
			object[] moved = savedState as object[];
			base.LoadViewState(savedState);
			if (moved != null && moved[moved.Length - 1] != null)
				((System.Web.UI.IStateManager)ControlStyle).LoadViewState(moved[moved.Length - 1]);
		}
	}
}

// Stand-in for the Microsoft.Web.UI.WebControls library: only the members this site calls.
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Microsoft.Web.UI.WebControls
{
	public class ToolbarItem
	{
		public string ID { get; set; }
		public string ToolTip { get; set; }
		public bool Enabled { get; set; } = true;
		public CssCollection DefaultStyle { get; } = new CssCollection();
	}

	public class ToolbarButton : ToolbarItem
	{
		public string ImageUrl { get; set; }
	}

	public class ToolbarSeparator : ToolbarItem { }

	public class ToolbarLabel : ToolbarItem
	{
		public string Text { get; set; }
	}

	public class ToolbarItemCollection
	{
		internal List<ToolbarItem> list = new List<ToolbarItem>();

		public void Add(ToolbarItem item) { list.Add(item); }
		public void Clear() { list.Clear(); }
	}

	/// <summary>
	/// One row of image buttons, separators and labels. An enabled button posts back "btn:" and
	/// its ID and is the sender of ButtonClick. The items are kept in view state.
	/// </summary>
	public class Toolbar : WebControl, IPostBackEventHandler
	{
		private ToolbarItemCollection items = new ToolbarItemCollection();

		public event EventHandler ButtonClick;

		public ToolbarItemCollection Items { get { return items; } }

		protected override HtmlTextWriterTag TagKey { get { return HtmlTextWriterTag.Div; } }

		protected override object SaveViewState()
		{
			object[] state = new object[items.list.Count];
			for (int i = 0; i < state.Length; i++)
			{
				ToolbarItem t = items.list[i];
				int kind = t is ToolbarButton ? 0 : t is ToolbarLabel ? 2 : 1;
				string extra = kind == 0 ? ((ToolbarButton)t).ImageUrl : kind == 2 ? ((ToolbarLabel)t).Text : null;
				state[i] = new object[] { kind, t.ID, t.ToolTip, t.Enabled, t.DefaultStyle.CssText, extra };
			}
			return new object[] { base.SaveViewState(), state };
		}

		protected override void LoadViewState(object state)
		{
			object[] s = (object[])state;
			base.LoadViewState(s[0]);
			items.Clear();
			foreach (object[] t in (object[])s[1])
			{
				ToolbarItem item;
				int kind = (int)t[0];
				if (kind == 0) item = new ToolbarButton { ImageUrl = (string)t[5] };
				else if (kind == 2) item = new ToolbarLabel { Text = (string)t[5] };
				else item = new ToolbarSeparator();
				item.ID = (string)t[1];
				item.ToolTip = (string)t[2];
				item.Enabled = (bool)t[3];
				item.DefaultStyle.CssText = (string)t[4];
				items.Add(item);
			}
		}

		void IPostBackEventHandler.RaisePostBackEvent(string argument)
		{
			if (!Enabled || !argument.StartsWith("btn:")) return;
			string id = argument.Substring(4);
			foreach (ToolbarItem t in items.list)
			{
				if (t is ToolbarButton && t.Enabled && t.ID == id)
				{
					if (ButtonClick != null) ButtonClick(t, EventArgs.Empty);
					return;
				}
			}
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			Page.ClientScript.GetPostBackEventReference(this, "");
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");
			writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "2");
			writer.RenderBeginTag(HtmlTextWriterTag.Table);
			writer.RenderBeginTag(HtmlTextWriterTag.Tr);
			foreach (ToolbarItem t in items.list)
			{
				if (t.DefaultStyle.CssText.Length > 0) writer.AddAttribute(HtmlTextWriterAttribute.Style, t.DefaultStyle.CssText);
				if (!String.IsNullOrEmpty(t.ToolTip)) writer.AddAttribute(HtmlTextWriterAttribute.Title, t.ToolTip);
				writer.AddStyleAttribute(HtmlTextWriterStyle.WhiteSpace, "nowrap");
				writer.RenderBeginTag(HtmlTextWriterTag.Td);
				ToolbarButton button = t as ToolbarButton;
				if (button != null)
				{
					bool on = Enabled && button.Enabled;
					if (on) writer.AddAttribute(HtmlTextWriterAttribute.Href, Page.ClientScript.GetPostBackClientHyperlink(this, "btn:" + button.ID));
					writer.RenderBeginTag(HtmlTextWriterTag.A);
					writer.AddAttribute(HtmlTextWriterAttribute.Src, button.ImageUrl);
					writer.AddAttribute(HtmlTextWriterAttribute.Alt, button.ToolTip == null ? "" : button.ToolTip);
					writer.AddStyleAttribute(HtmlTextWriterStyle.BorderStyle, "none");
					writer.RenderBeginTag(HtmlTextWriterTag.Img);
					writer.RenderEndTag();
					writer.RenderEndTag();
				}
				else if (t is ToolbarLabel)
					writer.Write(HttpUtility.HtmlEncode(((ToolbarLabel)t).Text));
				else
				{
					writer.AddStyleAttribute("border-left", "1px solid #999");
					writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "inline-block");
					writer.AddStyleAttribute(HtmlTextWriterStyle.Height, "18px");
					writer.AddStyleAttribute(HtmlTextWriterStyle.Margin, "0 2px");
					writer.RenderBeginTag(HtmlTextWriterTag.Span);
					writer.RenderEndTag();
				}
				writer.RenderEndTag();
			}
			writer.RenderEndTag();
			writer.RenderEndTag();
		}
	}
}

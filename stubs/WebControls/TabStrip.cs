// Stand-in for the Microsoft.Web.UI.WebControls library: only the members this site calls.
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Microsoft.Web.UI.WebControls
{
	public class TabItem
	{
		public string ID { get; set; }
		/// <summary>Markup: callers put &amp;nbsp; and &lt;nobr&gt; in it.</summary>
		public string Text { get; set; }
		public CssCollection DefaultStyle { get; } = new CssCollection();
		public CssCollection HoverStyle { get; } = new CssCollection();
		public CssCollection SelectedStyle { get; } = new CssCollection();
	}

	public class Tab : TabItem
	{
		public string DefaultImageUrl { get; set; }
	}

	public class TabItemCollection
	{
		internal List<TabItem> list = new List<TabItem>();

		public void Add(TabItem item) { list.Add(item); }
	}

	/// <summary>
	/// One row of tabs; clicking a tab other than the selected one posts back "tab:" and its
	/// position. Tabs and the selection are kept in view state.
	/// </summary>
	public class TabStrip : WebControl, IPostBackEventHandler
	{
		private TabItemCollection items = new TabItemCollection();

		public event EventHandler SelectedIndexChange;

		public TabItemCollection Items { get { return items; } }
		public int SelectedIndex { get; set; }

		protected override HtmlTextWriterTag TagKey { get { return HtmlTextWriterTag.Div; } }

		protected override object SaveViewState()
		{
			object[] tabs = new object[items.list.Count];
			for (int i = 0; i < tabs.Length; i++)
			{
				TabItem t = items.list[i];
				tabs[i] = new object[] { t.ID, t.Text, t is Tab ? ((Tab)t).DefaultImageUrl : null,
					t.DefaultStyle.CssText, t.HoverStyle.CssText, t.SelectedStyle.CssText };
			}
			return new object[] { base.SaveViewState(), SelectedIndex, tabs };
		}

		protected override void LoadViewState(object state)
		{
			object[] s = (object[])state;
			base.LoadViewState(s[0]);
			SelectedIndex = (int)s[1];
			items.list.Clear();
			foreach (object[] t in (object[])s[2])
			{
				Tab tab = new Tab();
				tab.ID = (string)t[0];
				tab.Text = (string)t[1];
				tab.DefaultImageUrl = (string)t[2];
				tab.DefaultStyle.CssText = (string)t[3];
				tab.HoverStyle.CssText = (string)t[4];
				tab.SelectedStyle.CssText = (string)t[5];
				items.list.Add(tab);
			}
		}

		void IPostBackEventHandler.RaisePostBackEvent(string argument)
		{
			int index;
			if (!Enabled || !argument.StartsWith("tab:") || !int.TryParse(argument.Substring(4), out index)) return;
			if (index < 0 || index >= items.list.Count || index == SelectedIndex) return;
			SelectedIndex = index;
			if (SelectedIndexChange != null) SelectedIndexChange(this, EventArgs.Empty);
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			Page.ClientScript.GetPostBackEventReference(this, "");
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");
			writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0");
			writer.RenderBeginTag(HtmlTextWriterTag.Table);
			writer.RenderBeginTag(HtmlTextWriterTag.Tr);
			for (int i = 0; i < items.list.Count; i++)
			{
				TabItem t = items.list[i];
				string css = t.DefaultStyle.CssText;
				if (i == SelectedIndex)
				{
					writer.AddAttribute(HtmlTextWriterAttribute.Class, "selected");
					css += ";" + t.SelectedStyle.CssText;
				}
				else if (Enabled)
				{
					// The two looks are kept in attributes so the scripts need no quoting.
					writer.AddAttribute("data-default", css);
					writer.AddAttribute("data-hover", css + ";" + t.HoverStyle.CssText);
					writer.AddAttribute("onmouseover", "this.style.cssText=this.getAttribute('data-hover')");
					writer.AddAttribute("onmouseout", "this.style.cssText=this.getAttribute('data-default')");
					writer.AddAttribute(HtmlTextWriterAttribute.Onclick, Page.ClientScript.GetPostBackEventReference(this, "tab:" + i));
				}
				writer.AddAttribute(HtmlTextWriterAttribute.Style, css);
				writer.RenderBeginTag(HtmlTextWriterTag.Td);
				Tab tab = t as Tab;
				if (tab != null && !String.IsNullOrEmpty(tab.DefaultImageUrl))
				{
					writer.AddAttribute(HtmlTextWriterAttribute.Src, tab.DefaultImageUrl);
					writer.AddAttribute(HtmlTextWriterAttribute.Alt, "");
					writer.AddStyleAttribute(HtmlTextWriterStyle.BorderStyle, "none");
					writer.AddStyleAttribute(HtmlTextWriterStyle.VerticalAlign, "middle");
					writer.RenderBeginTag(HtmlTextWriterTag.Img);
					writer.RenderEndTag();
				}
				writer.Write(t.Text);
				writer.RenderEndTag();
			}
			writer.RenderEndTag();
			writer.RenderEndTag();
		}
	}
}

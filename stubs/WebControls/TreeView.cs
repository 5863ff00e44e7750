// Stand-in for the Microsoft.Web.UI.WebControls library: only the members this site calls.
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Microsoft.Web.UI.WebControls
{
	/// <summary>When a node shows its expand link: Always/True always, Auto only with child nodes, False never.</summary>
	public enum ExpandableValue { Auto, Always, True, False }

	public delegate void ClickEventHandler(object sender, TreeViewClickEventArgs e);
	public delegate void SelectEventHandler(object sender, TreeViewSelectEventArgs e);

	public class TreeViewClickEventArgs : EventArgs
	{
		private string node;
		internal TreeViewClickEventArgs(string node) { this.node = node; }
		/// <summary>Index of the node, in the "0.1.2" form of TreeNode.GetNodeIndex.</summary>
		public string Node { get { return node; } }
	}

	/// <summary>
	/// This stub gives only NewNode; the library's TreeViewSelectEventArgs also carries OldNode,
	/// the index of the node that was selected before.
	/// </summary>
	public class TreeViewSelectEventArgs : EventArgs
	{
		private string newNode;
		internal TreeViewSelectEventArgs(string newNode) { this.newNode = newNode; }
		public string NewNode { get { return newNode; } }
	}

	public class TreeNode
	{
		internal TreeNodeCollection parent;

		public TreeNode() { Nodes = new TreeNodeCollection(this); }

		public string ID { get; set; }
		public string Text { get; set; }
		public string ImageUrl { get; set; }
		public bool CheckBox { get; set; }
		public bool Checked { get; set; }
		public bool Expanded { get; set; }
		public ExpandableValue Expandable { get; set; }
		public TreeNodeCollection Nodes { get; private set; }

		/// <summary>Position in the tree, "0.1.2"; "" while the node is in no collection.</summary>
		public string GetNodeIndex()
		{
			if (parent == null) return "";
			string index = parent.list.IndexOf(this).ToString();
			return parent.owner == null ? index : parent.owner.GetNodeIndex() + "." + index;
		}

		internal object Save()
		{
			return new object[] { ID, Text, ImageUrl, CheckBox, Checked, Expanded, (int)Expandable, Nodes.Save() };
		}

		internal static TreeNode Load(object state)
		{
			object[] s = (object[])state;
			TreeNode node = new TreeNode();
			node.ID = (string)s[0];
			node.Text = (string)s[1];
			node.ImageUrl = (string)s[2];
			node.CheckBox = (bool)s[3];
			node.Checked = (bool)s[4];
			node.Expanded = (bool)s[5];
			node.Expandable = (ExpandableValue)(int)s[6];
			node.Nodes.Load(s[7]);
			return node;
		}
	}

	public class TreeNodeCollection
	{
		internal List<TreeNode> list = new List<TreeNode>();
		internal TreeNode owner;

		internal TreeNodeCollection(TreeNode owner) { this.owner = owner; }

		public int Count { get { return list.Count; } }
		public TreeNode this[int index] { get { return list[index]; } }

		public void Add(TreeNode node) { AddAt(list.Count, node); }

		public void AddAt(int index, TreeNode node)
		{
			list.Insert(index, node);
			node.parent = this;
		}

		public void Remove(TreeNode node)
		{
			if (list.Remove(node)) node.parent = null;
		}

		public bool Contains(TreeNode node) { return list.Contains(node); }

		public void Clear()
		{
			foreach (TreeNode node in list) node.parent = null;
			list.Clear();
		}

		internal object Save()
		{
			object[] state = new object[list.Count];
			for (int i = 0; i < list.Count; i++) state[i] = list[i].Save();
			return state;
		}

		internal void Load(object state)
		{
			Clear();
			foreach (object node in (object[])state) Add(TreeNode.Load(node));
		}
	}

	/// <summary>
	/// Nested lists with +/- links, check boxes and images. Every click posts back with
	/// "sel:", "exp:", "col:" or "chk:" and the node index; the whole tree is kept in view state.
	/// </summary>
	public class TreeView : WebControl, IPostBackEventHandler
	{
		private TreeNodeCollection nodes = new TreeNodeCollection(null);
		private string selected = "0";

		public event ClickEventHandler Expand;
		public event ClickEventHandler Collapse;
		public event ClickEventHandler Check;
		public event SelectEventHandler SelectedIndexChange;

		public TreeNodeCollection Nodes { get { return nodes; } }

		/// <summary>Index of the selected node: "0", the first top-level node, until one is chosen; "" for none.</summary>
		public string SelectedNodeIndex
		{
			get { return selected; }
			set { selected = value == null ? "" : value; }
		}

		/// <summary>Null when the index names no node.</summary>
		public TreeNode GetNodeFromIndex(string index)
		{
			if (index == null || index.Length == 0) return null;
			TreeNodeCollection c = nodes;
			TreeNode node = null;
			foreach (string part in index.Split('.'))
			{
				int i;
				if (!int.TryParse(part, out i) || i < 0 || i >= c.Count) return null;
				node = c[i];
				c = node.Nodes;
			}
			return node;
		}

		protected override HtmlTextWriterTag TagKey { get { return HtmlTextWriterTag.Div; } }

		protected override object SaveViewState()
		{
			return new object[] { base.SaveViewState(), selected, nodes.Save() };
		}

		protected override void LoadViewState(object state)
		{
			object[] s = (object[])state;
			base.LoadViewState(s[0]);
			selected = (string)s[1];
			nodes.Load(s[2]);
		}

		void IPostBackEventHandler.RaisePostBackEvent(string argument)
		{
			int colon = argument.IndexOf(':');
			if (colon < 0 || !Enabled) return;
			string index = argument.Substring(colon + 1);
			TreeNode node = GetNodeFromIndex(index);
			if (node == null) return;
			switch (argument.Substring(0, colon))
			{
				case "sel":
					selected = index;
					if (SelectedIndexChange != null) SelectedIndexChange(this, new TreeViewSelectEventArgs(index));
					break;
				case "exp":
					node.Expanded = true;
					if (Expand != null) Expand(this, new TreeViewClickEventArgs(index));
					break;
				case "col":
					node.Expanded = false;
					if (Collapse != null) Collapse(this, new TreeViewClickEventArgs(index));
					break;
				case "chk":
					node.Checked = !node.Checked;
					if (Check != null) Check(this, new TreeViewClickEventArgs(index));
					break;
			}
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			Page.ClientScript.GetPostBackEventReference(this, "");
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			RenderNodes(writer, nodes, "");
		}

		private void RenderNodes(HtmlTextWriter writer, TreeNodeCollection c, string prefix)
		{
			writer.AddStyleAttribute("list-style", "none");
			writer.AddStyleAttribute(HtmlTextWriterStyle.Margin, "0");
			writer.AddStyleAttribute("padding-left", prefix.Length == 0 ? "0" : "1.2em");
			writer.RenderBeginTag(HtmlTextWriterTag.Ul);
			for (int i = 0; i < c.Count; i++)
			{
				TreeNode node = c[i];
				string index = prefix + i;
				writer.AddStyleAttribute(HtmlTextWriterStyle.WhiteSpace, "nowrap");
				writer.RenderBeginTag(HtmlTextWriterTag.Li);

				writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "inline-block");
				writer.AddStyleAttribute(HtmlTextWriterStyle.Width, "1em");
				writer.RenderBeginTag(HtmlTextWriterTag.Span);
				if (node.Expandable == ExpandableValue.Always || node.Expandable == ExpandableValue.True
					|| (node.Expandable == ExpandableValue.Auto && node.Nodes.Count > 0))
					RenderLink(writer, (node.Expanded ? "col:" : "exp:") + index, node.Expanded ? "-" : "+", "inherit");
				writer.RenderEndTag();

				if (node.CheckBox)
				{
					writer.AddAttribute(HtmlTextWriterAttribute.Type, "checkbox");
					if (node.Checked) writer.AddAttribute(HtmlTextWriterAttribute.Checked, "checked");
					if (Enabled)
						writer.AddAttribute(HtmlTextWriterAttribute.Onclick, Page.ClientScript.GetPostBackEventReference(this, "chk:" + index));
					else
						writer.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
					writer.RenderBeginTag(HtmlTextWriterTag.Input);
					writer.RenderEndTag();
				}

				if (!String.IsNullOrEmpty(node.ImageUrl))
				{
					writer.AddAttribute(HtmlTextWriterAttribute.Src, node.ImageUrl);
					writer.AddAttribute(HtmlTextWriterAttribute.Alt, "");
					writer.AddStyleAttribute(HtmlTextWriterStyle.BorderStyle, "none");
					writer.AddStyleAttribute(HtmlTextWriterStyle.VerticalAlign, "middle");
					writer.RenderBeginTag(HtmlTextWriterTag.Img);
					writer.RenderEndTag();
				}

				// Text is markup: callers put image tags in it and encode the names themselves.
				if (index == selected)
				{
					writer.AddAttribute(HtmlTextWriterAttribute.Class, "selected");
					writer.AddStyleAttribute(HtmlTextWriterStyle.BackgroundColor, "#316ac5");
				}
				RenderLink(writer, "sel:" + index, node.Text, index == selected ? "#fff" : "inherit");

				if (node.Expanded && node.Nodes.Count > 0) RenderNodes(writer, node.Nodes, index + ".");
				writer.RenderEndTag();
			}
			writer.RenderEndTag();
		}

		private void RenderLink(HtmlTextWriter writer, string argument, string html, string color)
		{
			if (Enabled) writer.AddAttribute(HtmlTextWriterAttribute.Href, Page.ClientScript.GetPostBackClientHyperlink(this, argument));
			writer.AddStyleAttribute("text-decoration", "none");
			writer.AddStyleAttribute(HtmlTextWriterStyle.Color, color);
			writer.RenderBeginTag(HtmlTextWriterTag.A);
			writer.Write(html);
			writer.RenderEndTag();
		}
	}
}

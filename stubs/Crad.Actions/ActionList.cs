// Stand-in for the third-party Crad.Windows.Forms.Actions library, written from this repository's callers
// (ChartForm and the main window): an ActionList binds toolbar items and controls to Actions, so that a click
// raises the action's Execute event and the item shows the action's Text, ToolTipText, Image, Enabled and Checked.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Crad.Windows.Forms.Actions
{
	public class ActionList : Component, ISupportInitialize
	{
		private readonly List<Action> actions = new List<Action>();
		private readonly Dictionary<Component, Action> bindings = new Dictionary<Component, Action>();

		public ActionList()
		{
		}

		public ActionList(IContainer container)
		{
			container.Add(this);
		}

		public List<Action> Actions
		{
			get { return actions; }
		}

		public ContainerControl ContainerControl { get; set; }

		/// <summary>
		/// Binds a ToolStripItem or Control to the action: its Click executes the action, and it follows
		/// the action's state.
		/// </summary>
		public void SetAction(Component component, Action action)
		{
			Action old;
			if (bindings.TryGetValue(component, out old))
				old.Targets.Remove(component);
			else if (component is ToolStripItem)
				((ToolStripItem)component).Click += OnClick;
			else
				((Control)component).Click += OnClick;
			bindings[component] = action;
			action.Targets.Add(component);
			action.Apply(component);
		}

		private void OnClick(object sender, EventArgs e)
		{
			bindings[(Component)sender].OnExecute();
		}

		public void BeginInit()
		{
		}

		/// <summary>
		/// Designer code sets the items' own properties after SetAction: the actions' state wins.
		/// </summary>
		public void EndInit()
		{
			foreach (KeyValuePair<Component, Action> binding in bindings)
				binding.Value.Apply(binding.Key);
		}
	}

	public class Action : Component
	{
		private string text;
		private string toolTipText;
		private Image image;
		private bool enabled = true;
		private bool isChecked;
		internal readonly List<Component> Targets = new List<Component>();

		public event EventHandler Execute;

		public string Text
		{
			get { return text; }
			set { text = value; Update(); }
		}

		public string ToolTipText
		{
			get { return toolTipText; }
			set { toolTipText = value; Update(); }
		}

		public Image Image
		{
			get { return image; }
			set { image = value; Update(); }
		}

		[DefaultValue(true)]
		public bool Enabled
		{
			get { return enabled; }
			set { enabled = value; Update(); }
		}

		[DefaultValue(false)]
		public bool Checked
		{
			get { return isChecked; }
			set { isChecked = value; Update(); }
		}

		internal void OnExecute()
		{
			if (Execute != null)
				Execute(this, EventArgs.Empty);
		}

		private void Update()
		{
			foreach (Component target in Targets)
				Apply(target);
		}

		internal void Apply(Component target)
		{
			ToolStripItem item = target as ToolStripItem;
			if (item != null)
			{
				item.Text = text;
				item.ToolTipText = toolTipText;
				item.Image = image;
				item.Enabled = enabled;
				if (item is ToolStripButton)
					((ToolStripButton)item).Checked = isChecked;
				else if (item is ToolStripMenuItem)
					((ToolStripMenuItem)item).Checked = isChecked;
				return;
			}
			Control control = (Control)target;
			control.Text = text;
			control.Enabled = enabled;
			if (control is ButtonBase)
				((ButtonBase)control).Image = image;
			if (control is CheckBox)
				((CheckBox)control).Checked = isChecked;
			else if (control is RadioButton)
				((RadioButton)control).Checked = isChecked;
		}
	}
}

using System;
using System.Drawing;
using System.Windows.Forms;

namespace Maintenance
{
	/// <summary>
	/// The maintenance window: level, practice and insurance chosen by name, the chosen config
	/// loaded from CMSQL into the settings pages (one PropertyGrid per page) and saved back.
	/// </summary>
	internal class MaintenanceForm : Form
	{
		private LoadConfig loadConfig;
		private unsafe ConfigParam.CCfgParam* cfg;
		private Category[] pages;
		internal ComboBox levelBox, practiceBox, insuranceBox;
		internal Button loadButton, saveButton;
		internal Label status;
		internal TabControl tabs;

		public unsafe MaintenanceForm()
		{
			Text = "ClaimMaster Config Maintenance";
			Size = new Size(1000, 650);
			// A CCfgParam block from the native heap (92 bytes, as in the config dialog).
			cfg = (ConfigParam.CCfgParam*)Module1.@new(92);
			// pages[i] belongs to pageNames[i] and to tab i. loadSelectedConfig finds a page's
			// grid by that same index, so reorder both arrays together.
			pages = new Category[] { new CategoryPractice(), new CategoryStandard(), new CategoryOptional(), new CategoryTest() };
			string[] pageNames = { "Practice", "Standard", "Optional", "Test" };

			FlowLayoutPanel top = new FlowLayoutPanel();
			top.Dock = DockStyle.Top;
			top.Height = 36;
			levelBox = addChoice(top, "Level");
			practiceBox = addChoice(top, "Practice");
			insuranceBox = addChoice(top, "Insurance");
			loadButton = new Button();
			loadButton.Text = "Load";
			loadButton.Click += delegate { loadSelectedConfig(); };
			saveButton = new Button();
			saveButton.Text = "Save";
			saveButton.Enabled = false;
			saveButton.Click += delegate { saveConfig(); };
			status = new Label();
			status.AutoSize = true;
			status.Dock = DockStyle.Top;
			status.Padding = new Padding(3, 0, 0, 6);
			top.Controls.AddRange(new Control[] { loadButton, saveButton });

			tabs = new TabControl();
			tabs.Dock = DockStyle.Fill;
			for (int i = 0; i < pages.Length; i++)
			{
				TabPage page = new TabPage(pageNames[i]);
				PropertyGrid grid = new PropertyGrid();
				grid.Dock = DockStyle.Fill;
				// The grid must stay the first control of its tab page, because loadSelectedConfig
				// casts Controls[0] to PropertyGrid.
				page.Controls.Add(grid);
				tabs.TabPages.Add(page);
			}
			// Docked controls are laid out from the last one added. So top takes the upper edge,
			// status sits below it, and tabs fills what is left. Changing this order changes the
			// layout.
			Controls.Add(tabs);
			Controls.Add(status);
			Controls.Add(top);
			// Closing the window always ends with Module1.procClosePgm.
			FormClosed += delegate { Module1.procClosePgm(); };

			Maintenance.Tag.loadTagParameters();
			loadConfig = new LoadConfig();
			loadConfig.load();
			// Column 1 of each row is shown as the name. Selections are turned back into keys by
			// name.
			fillChoices(levelBox, loadConfig.getLevels(), 1);
			fillChoices(practiceBox, loadConfig.getPractices(), 1);
			fillChoices(insuranceBox, loadConfig.getInsurances(), 1);
		}

		private static ComboBox addChoice(FlowLayoutPanel panel, string label)
		{
			Label text = new Label();
			text.Text = label;
			text.AutoSize = true;
			text.Padding = new Padding(0, 6, 0, 0);
			ComboBox box = new ComboBox();
			box.DropDownStyle = ComboBoxStyle.DropDownList;
			box.Width = 150;
			panel.Controls.Add(text);
			panel.Controls.Add(box);
			return box;
		}

		private static void fillChoices(ComboBox box, string[][] rows, int nameIndex)
		{
			// The blank first entry means nothing is chosen. Its key is "", which
			// loadSelectedConfig rejects where that choice is needed.
			box.Items.Add("");
			if (rows == null)
			{
				return;
			}
			foreach (string[] row in rows)
			{
				box.Items.Add(row[nameIndex]);
			}
		}

		/// <summary>
		/// Loads the config of the chosen level: system needs nothing more, insurance its
		/// insurance, a practice config both (configExists tells a new one from an existing one).
		/// </summary>
		public unsafe void loadSelectedConfig()
		{
			// SelectedItem is null until a choice is made, so it is read as "". Level keys are
			// "s", "i" and "c": practice is used only for "c", insurance for "c" and "i".
			string level = loadConfig.getLevelKeyByName((string)levelBox.SelectedItem ?? "");
			string practice = level == "c" ? loadConfig.getPracticeKeyByName((string)practiceBox.SelectedItem ?? "") : "";
			string ins = level == "c" || level == "i" ? loadConfig.getInsuranceKeyByName((string)insuranceBox.SelectedItem ?? "") : "";
			if (level == "" || (level != "s" && ins == "") || (level == "c" && practice == ""))
			{
				status.Text = "Choose a level, and the practice and insurance it needs.";
				return;
			}
			Module1.LoadCfgParam(cfg, level, practice, ins);
			// The converters read the config through this static field, so it must point at the
			// config just loaded before the grids show it.
			ValueConverter.config_param = cfg;
			for (int i = 0; i < pages.Length; i++)
			{
				pages[i].cfg = cfg;
				((PropertyGrid)tabs.TabPages[i].Controls[0]).SelectedObject = pages[i];
				// Setting the same page object again does not make Mono's PropertyGrid rebuild its
				// rows. This Refresh is what shows the new config's values.
				tabs.TabPages[i].Controls[0].Refresh();
			}
			// Saving is possible only after a load, because before that cfg holds no loaded
			// config.
			saveButton.Enabled = true;
			status.Text = level != "c" ? "Loaded " + (string)levelBox.SelectedItem + " config."
				: loadConfig.configExists(practice, ins) ? "Loaded the practice config."
				: "New practice config: no values of its own yet.";
		}

		public unsafe void saveConfig()
		{
			Module1.SaveCfgParam(cfg);
			// The save happens even when required values are empty. Only the status text tells the
			// user.
			status.Text = Module1.IsCfgParamValid(cfg) ? "Saved." : "Saved; some required values are still empty.";
		}
	}
}

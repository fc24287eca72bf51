/*
 * Exercises the configuration side against the CMSQL database: tag metadata, the level, practice
 * and insurance lists, the settings pages, the .tbl file picker and the maintenance window.
 * Settings pages are Category subclasses that read and write a native CCfgParam through a raw
 * pointer. The unsafe tests therefore allocate and load that config through Module1 before handing
 * it to a page. Tag.loadTagParameters runs before a page is built, which Page does for the page
 * tests. Dialog tests start a WinForms timer before opening a modal window, and its tick fills in
 * and closes that window.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ConfigParam;
using FileNameEditorNamespace;
using Maintenance;
using Xunit;

/// <summary>
/// Tags, levels/practices/insurances, editing a config in the settings pages,
/// the .tbl picker and the maintenance window, against the CMSQL database of db/.
/// </summary>
[Collection("sqlserver")]
public class ConfigTests
{
    private static unsafe CCfgParam* LoadPracticeConfig(string practice = "01")
    {
        // Allocates the native config with Module1's new, then loads it at level key "c", which
        // the levels test maps to Practice, for the given practice and insurance MCD.
        CCfgParam* cfg = (CCfgParam*)Module1.@new(92);
        Module1.LoadCfgParam(cfg, "c", practice, "MCD");
        return cfg;
    }

    private static T Page<T>() where T : Category, new()
    {
        Tag.loadTagParameters();
        return new T();
    }

    [Fact]
    public void TagsCarryTheirValidValuesOrLength()
    {
        Tag.loadTagParameters();
        Tag npi = Tag.getTagParameters("npi");
        Assert.False(npi.isFreeForm());
        Assert.True(npi.isRequired());
        Assert.Contains("Yes (Y)", npi.getValidValues().Select(v => v.getHumanReadableValue()));
        Tag contact = Tag.getTagParameters("contactname");
        Assert.True(contact.isFreeForm());
        Assert.Equal(60, contact.getMaxLength());
        // An unknown tag yields a placeholder named NULL with no valid values, not null.
        Assert.Equal("NULL", Tag.getTagParameters("no such tag").getName());
        Assert.Empty(Tag.getTagParameters("no such tag").getValidValues());
    }

    [Fact]
    public void LevelsPracticesAndInsurancesLoadWithLookupsAndConfigExists()
    {
        LoadConfig load = new LoadConfig();
        load.load();
        Assert.Equal(3, load.getLevels().Length);
        Assert.Equal("c", load.getLevelKeyByName("Practice"));
        Assert.Equal("Main Street Clinic", load.getPracticeNameByKey("01"));
        Assert.Equal("BCBS", load.getInsuranceKeyByName("Blue Cross"));
        // A missing insurance name gives an empty key rather than null or an exception.
        Assert.Equal("", load.getInsuranceKeyByName("Nobody"));
        Assert.Contains(load.getInsforPractices(), row => row[0] == "01" && row[1] == "MCD" && row[2] == "Medicaid");
        Assert.True(load.configExists("01", "MCD"));
        Assert.False(load.configExists("02", "BCBS"));
    }

    [Fact]
    public unsafe void PracticePageShowsValuesWithUpperLevelsReadOnly()
    {
        CategoryStandard page = Page<CategoryStandard>();
        // The page and the static ValueConverter.config_param get the same pointer, so the page
        // and its value converter work on one config.
        page.cfg = ValueConverter.config_param = LoadPracticeConfig();
        // Values this practice-level config inherits show their owning level in parentheses before
        // the readable value.
        Assert.Equal("(System) Yes (Y)", page.npi);
        Assert.Equal("(Insurance) No (N)", page.DME);
        Assert.Equal("(System) 20151001", page.ICD10_Start);
        page.npi = "No (N)";
        // Writing to an inherited value leaves the stored code at Y, and the converter offers only
        // the override notice instead of a list of choices.
        Assert.Equal("Y", Module1.GetConfigValue(page.cfg, "npi"));
        PropertyDescriptor npi = TypeDescriptor.GetProperties(page)["npi"];
        Assert.Equal(new[] { "This value has been overridden. See help for details." },
            npi.Converter.GetStandardValues(new GridContext(npi)).Cast<string>());
    }

    [Fact]
    public unsafe void EditsOfTheOwnLevelAreStoredRawAndSaved()
    {
        CategoryPractice page = Page<CategoryPractice>();
        page.cfg = ValueConverter.config_param = LoadPracticeConfig("02");
        // contactname belongs to the practice level itself, so this page may edit it.
        Assert.Equal("c", Module1.GetConfigScopeFromName(page.cfg, "contactname"));
        Assert.Equal("", page.contactname);
        PropertyDescriptor sent = TypeDescriptor.GetProperties(page)["sentbyclaimmaster"];
        Assert.Contains("Yes (Y)", sent.Converter.GetStandardValues(new GridContext(sent)).Cast<string>());
        page.sentbyclaimmaster = "Yes (Y)";
        page.contactname = "Ann Lee";
        // The page takes the readable Yes (Y) but stores the raw code Y.
        Assert.Equal("Y", Module1.GetConfigValue(page.cfg, "sentbyclaimmaster"));
        // After edits and before SaveCfgParam, the config reports itself as not valid.
        Assert.False(Module1.IsCfgParamValid(page.cfg));
        // Saving writes to the CMSQL database, so from here on practice 02 with MCD has a config
        // for any test that runs later.
        Module1.SaveCfgParam(page.cfg);

        CCfgParam* reloaded = LoadPracticeConfig("02");
        Assert.Equal("Ann Lee", Module1.GetConfigValue(reloaded, "contactname"));
        Assert.Equal("Y", Module1.GetConfigValue(reloaded, "sentbyclaimmaster"));
        // inspayorid was not edited, so its value after reload is the one it already had, not one
        // set here.
        Assert.Equal("MCD01", Module1.GetConfigValue(reloaded, "inspayorid"));
        LoadConfig load = new LoadConfig();
        load.load();
        Assert.True(load.configExists("02", "MCD"));
    }

    [Fact]
    public unsafe void SystemLevelOwnsEveryValueItLoads()
    {
        CCfgParam* cfg = (CCfgParam*)Module1.@new(92);
        Module1.LoadCfgParam(cfg, "s", "", "");
        CategoryStandard page = Page<CategoryStandard>();
        page.cfg = cfg;
        // At system level every value is the config's own, so it shows with no level prefix.
        Assert.Equal("Yes (Y)", page.npi);
        Assert.Equal("", page.inspayorid);
        CCfgParam* copy = (CCfgParam*)Module1.@new(92);
        // The copy is separate: changing it leaves the source's npi at Y.
        Module1.CopyCfgParam(copy, cfg);
        Module1.SetConfigValue(copy, "npi", "N");
        Assert.Equal("Y", Module1.GetConfigValue(cfg, "npi"));
    }

    [Fact]
    public void TableFileEditorStoresThePickedFileNameOnly()
    {
        string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "cm-tbl-test");
        System.IO.Directory.CreateDirectory(dir);
        string file = System.IO.Path.Combine(dir, "rates.tbl");
        System.IO.File.WriteAllText(file, "");
        // Mono's dialog opens in the folder it last used, else on the desktop folder; where that
        // is gone (a removed clone, no ~/Desktop) it first shows a modal error, and the test hangs.
        System.Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", dir);
        bool filterShown = false;
        Timer timer = new Timer();
        timer.Interval = 500;
        timer.Tick += delegate
        {
            timer.Stop();
            Form dialog = Application.OpenForms[Application.OpenForms.Count - 1];
            foreach (Control control in AllControls(dialog))
            {
                // Only the visible combo box that takes typed text is the file-name box, and it
                // gets the full path of rates.tbl.
                if (control is ComboBox && control.Visible && ((ComboBox)control).DropDownStyle == ComboBoxStyle.DropDown)
                {
                    control.Text = file;
                }
            }
            filterShown = AllControls(dialog).OfType<ComboBox>().Any(c => c.Text == "TBL Files (*.tbl)");
            // Button captions can carry & for a keyboard mnemonic, so it is stripped before
            // matching Open.
            AllControls(dialog).OfType<Button>().First(b => b.Text.Replace("&", "") == "Open").PerformClick();
        };
        timer.Start();
        // EditValue waits in the dialog until the tick clicks Open, then returns only the picked
        // file name, replacing old.tbl.
        Assert.Equal("rates.tbl", new FileNameEditorOverride().EditValue(null, null, "old.tbl"));
        Assert.True(filterShown);
    }

    /// <summary>
    /// Walks the control tree depth first, yielding each control before its children.
    /// </summary>
    private static System.Collections.Generic.IEnumerable<Control> AllControls(Control parent)
    {
        foreach (Control child in parent.Controls)
        {
            yield return child;
            foreach (Control inner in AllControls(child))
            {
                yield return inner;
            }
        }
    }

    [Fact]
    public void MaintenanceWindowLoadsAPracticeConfigIntoTheFourPages()
    {
        using (MaintenanceForm form = new MaintenanceForm())
        {
            // Boxes are set by display text; loadSelectedConfig reads all three and reports the
            // outcome in status.
            form.levelBox.SelectedItem = "Practice";
            form.practiceBox.SelectedItem = "Main Street Clinic";
            form.insuranceBox.SelectedItem = "Medicaid";
            form.loadSelectedConfig();
            Assert.Equal("Loaded the practice config.", form.status.Text);
            PropertyGrid grid = (PropertyGrid)form.tabs.TabPages[0].Controls[0];
            Assert.Equal("Jane Smith", ((CategoryPractice)grid.SelectedObject).contactname);
            Assert.IsType<CategoryTest>(((PropertyGrid)form.tabs.TabPages[3].Controls[0]).SelectedObject);
            // A second Load shows the new config at once: the grid reloads its rows (the same
            // page object again is no change to Mono's PropertyGrid, which then keeps its old rows).
            GridItem shown = grid.SelectedGridItem;
            // This practice and insurance have no saved config, so the load reports a new config
            // and the selected row shows an empty value.
            form.practiceBox.SelectedItem = "Hillside Practice";
            form.insuranceBox.SelectedItem = "Blue Cross";
            form.loadSelectedConfig();
            Assert.StartsWith("New practice config", form.status.Text);
            Assert.NotSame(shown, grid.SelectedGridItem);
            Assert.Equal("", grid.SelectedGridItem.Value);
            form.levelBox.SelectedItem = "Insurance";
            // At insurance level, an empty insurance choice stops the load with a prompt.
            form.insuranceBox.SelectedItem = "";
            form.loadSelectedConfig();
            Assert.StartsWith("Choose", form.status.Text);
            Assert.True(form.status.Parent.ClientRectangle.Contains(form.status.Bounds), "the status shows whole at the default size");
        }
    }

    /// <summary>
    /// The context a PropertyGrid hands a converter: the property being edited.
    /// </summary>
    private class GridContext : ITypeDescriptorContext
    {
        private readonly PropertyDescriptor property;
        public GridContext(PropertyDescriptor property) { this.property = property; }
        public IContainer Container => null;
        public object Instance => null;
        public PropertyDescriptor PropertyDescriptor => property;
        /// <summary>
        /// Every member except PropertyDescriptor returns null or does nothing, so this context
        /// suits only converters that need just the property.
        /// </summary>
        public object GetService(System.Type serviceType) => null;
        public bool OnComponentChanging() => true;
        public void OnComponentChanged() { }
    }
}

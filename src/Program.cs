using System;
using System.Windows.Forms;

internal class Program
{
    /// <summary>
    /// The program's start: the maintenance window over the CMSQL config.
    /// </summary>
    [STAThread]
    public static void Main()
    {
        Application.EnableVisualStyles();
        Application.Run(new Maintenance.MaintenanceForm());
    }
}

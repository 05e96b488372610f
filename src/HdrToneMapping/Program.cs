/*
 * Starts the desktop app by building a shared ImageContext from a preference file in a folder
 * under application data and initializing its four settings groups. It then runs forms one after
 * another, each Application.Run returning when its form closes.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace HdrToneMapping
{
    public static class Program
    {
        [DllImport("KERNEL32.DLL", EntryPoint = "SetEnvironmentVariable")]
        public static extern bool SetEnvironmentVariable(string lpName, string lpValue);

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            string mydocs = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            mydocs = System.IO.Path.Combine(mydocs, "GarroRo");
            // Must be assigned before the Initialize calls, which reach settings through Context.
            Imaging2.ImageState.Context = new global::DicomImport.ImageContext(mydocs, "wukong.1.0.pref.xml");

            // Must precede creating any form, as WinForms requires.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Imaging2.ImageState.Context.GeneralSettings.Initialize();
            Imaging2.ImageState.Context.ViewSettings.Initialize();
            Imaging2.ImageState.Context.FileSettings.Initialize();
            Imaging2.ImageState.Context.UsageSettings.Initialize();
            Application.Run(new HDRMainForm());
            System.DateTime now = System.DateTime.Now;
            // Shows the license alert once the current date passes a fixed cutoff year and month.
            if (now.Year >= 2019)
            {
                System.DateTime today = System.DateTime.Now;
                if (today.Year != 2019 || System.DateTime.Now.Month > 9)
                {
                    Application.Run(new LicenseAlertForm());
                }
            }
            // Only the progress form is guarded; failures in earlier forms escape Main.
            try
            {
                Application.Run(new Progress());
            }
            catch (System.Exception)
            {
                System.Windows.Forms.MessageBox.Show("The application will shut down", "Internal Error Occurred");
            }
        }
    }
}

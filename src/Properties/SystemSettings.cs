using System;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Text;

namespace Talmevel.Recorder.Properties
{
    /// <summary>
    /// The machine-wide settings, kept in the registry by RegistrySettingsProvider. They are
    /// user-scoped in the designer only so that they can be set; the provider saves them all.
    /// </summary>
    [SettingsProvider(typeof(RegistrySettingsProvider))]
    public sealed partial class SystemSettings
    {
        /// <summary>
        /// The command-line switch that starts the program only to save the values that follow it.
        /// </summary>
        public const string SaveSwitch = "/SaveSystemSettings";

        /// <summary>
        /// Saves the values, elevating when this process may not write them. A process in the
        /// Administrator role saves them itself; any other starts this program again elevated with
        /// SaveSwitch and the values, and waits for it.
        /// </summary>
        /// <returns>Whether the values got saved; false when the elevation is declined.</returns>
        public bool ElevateAndSave()
        {
            if (new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator))
            {
                return TrySave();
            }

            ProcessStartInfo startInfo = new ProcessStartInfo(Assembly.GetEntryAssembly().Location,
                SaveSwitch + " " + string.Join(" ", GetHandedValues()))
            {
                Verb = "runas",
                UseShellExecute = true
            };
            try
            {
                using (Process process = Process.Start(startInfo))
                {
                    process.WaitForExit();
                    return process.ExitCode == 0;
                }
            }
            catch (Win32Exception)
            {
                // The user declined the elevation.
                return false;
            }
        }

        /// <summary>
        /// The values as command-line arguments, one "Name=Base64" each, so that no quoting is
        /// needed; a null value is handed as its name alone.
        /// </summary>
        public string[] GetHandedValues()
        {
            return Properties.Cast<SettingsProperty>().Select(property =>
            {
                object value = this[property.Name];
                return value == null ? property.Name : property.Name + "=" + Convert.ToBase64String(Encoding.UTF8.GetBytes(
                    TypeDescriptor.GetConverter(property.PropertyType).ConvertToInvariantString(value)));
            }).ToArray();
        }

        /// <summary>
        /// Takes the values that ElevateAndSave handed on the command line, after SaveSwitch, and
        /// saves them.
        /// </summary>
        /// <returns>Whether the values got saved.</returns>
        public bool SaveHandedValues(string[] args)
        {
            foreach (string arg in args.Skip(1))
            {
                int separator = arg.IndexOf('=');
                string name = separator < 0 ? arg : arg.Substring(0, separator);
                this[name] = separator < 0 ? null : TypeDescriptor.GetConverter(Properties[name].PropertyType)
                    .ConvertFromInvariantString(Encoding.UTF8.GetString(Convert.FromBase64String(arg.Substring(separator + 1))));
            }
            return TrySave();
        }

        private bool TrySave()
        {
            try
            {
                Save();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}

using System.Collections.Specialized;
using System.ComponentModel;
using System.Configuration;
using Microsoft.Win32;

namespace Talmevel.Recorder.Properties
{
    /// <summary>
    /// Keeps settings machine-wide, as values under a key of HKEY_LOCAL_MACHINE. Writing there
    /// needs administrator rights, so SetPropertyValues throws for any other process.
    /// </summary>
    public class RegistrySettingsProvider : SettingsProvider
    {
        /// <summary>
        /// The key under HKEY_LOCAL_MACHINE that holds the values.
        /// </summary>
        public const string KeyPath = @"SOFTWARE\Talmevel\Recorder\SystemSettings";

        public override string ApplicationName { get; set; }

        public override void Initialize(string name, NameValueCollection config)
        {
            // ApplicationSettingsBase initializes its providers without a name.
            base.Initialize(name ?? GetType().Name, config);
        }

        public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection collection)
        {
            SettingsPropertyValueCollection values = new SettingsPropertyValueCollection();
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(KeyPath))
            {
                foreach (SettingsProperty property in collection)
                {
                    SettingsPropertyValue value = new SettingsPropertyValue(property);
                    // A value that is not stored keeps the setting's default.
                    string stored = key?.GetValue(property.Name) as string;
                    if (stored != null)
                    {
                        value.SerializedValue = stored;
                    }
                    value.IsDirty = false;
                    values.Add(value);
                }
            }
            return values;
        }

        public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection collection)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(KeyPath))
            {
                foreach (SettingsPropertyValue value in collection)
                {
                    // A null value is stored as no value at all, so it reads back as null.
                    if (value.PropertyValue == null)
                    {
                        key.DeleteValue(value.Name, false);
                    }
                    else
                    {
                        key.SetValue(value.Name, TypeDescriptor.GetConverter(value.Property.PropertyType)
                            .ConvertToInvariantString(value.PropertyValue));
                    }
                    value.IsDirty = false;
                }
            }
        }
    }
}

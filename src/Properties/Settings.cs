/*
 * Keeps per-user folder paths, a text value and the main window's position and size in an
 * ApplicationSettingsBase store. Each property reads and writes the base indexer under its own
 * property name, so the stored key and the property always agree. Getters cast the stored object
 * straight to string or double.
 */
using System.Configuration;

namespace PDXplorerDB.Properties
{
    /// <summary>
    /// User-scoped settings: the folders last used and the window placement, saved when the main
    /// window closes.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the one shared instance so that access from several threads goes
        /// through the base class's locking; every caller uses this same object.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// Each text setting starts as the empty string until a value is saved for the user.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string FolderOpenPDX
        {
            get { return (string)this[nameof(FolderOpenPDX)]; }
            set { this[nameof(FolderOpenPDX)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string FolderSaveCSV
        {
            get { return (string)this[nameof(FolderSaveCSV)]; }
            set { this[nameof(FolderSaveCSV)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string FolderSaveAttachment
        {
            get { return (string)this[nameof(FolderSaveAttachment)]; }
            set { this[nameof(FolderSaveAttachment)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string CommonTLD
        {
            get { return (string)this[nameof(CommonTLD)]; }
            set { this[nameof(CommonTLD)] = value; }
        }

        /// <summary>
        /// With no saved value the provider converts these default texts to double, which puts the
        /// window 40 units from the top and left at 1200 by 800.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("40")]
        public double AppWindowTop
        {
            get { return (double)this[nameof(AppWindowTop)]; }
            set { this[nameof(AppWindowTop)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("40")]
        public double AppWindowLeft
        {
            get { return (double)this[nameof(AppWindowLeft)]; }
            set { this[nameof(AppWindowLeft)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1200")]
        public double AppWindowWidth
        {
            get { return (double)this[nameof(AppWindowWidth)]; }
            set { this[nameof(AppWindowWidth)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("800")]
        public double AppWindowHeight
        {
            get { return (double)this[nameof(AppWindowHeight)]; }
            set { this[nameof(AppWindowHeight)] = value; }
        }
    }
}

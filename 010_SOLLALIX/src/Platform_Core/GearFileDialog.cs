using System;
using Microsoft.Win32;

namespace SOLLALIX.Platform_Core
{
    /// <summary>
    /// The system's open and save file dialogs.
    /// </summary>
    public static class GearFileDialog
    {
        private const string Name = "GearFileDialog";

        public static string[] OpenFile(string parTitle, string parFolder, string parFileName, string parFilter)
        {
            return OpenFile(parTitle, parFolder, parFileName, parFilter, false, true);
        }
        public static string[] OpenFile(string parTitle, string parFolder, string parFileName, string parFilter, bool parMultiSelect)
        {
            return OpenFile(parTitle, parFolder, parFileName, parFilter, parMultiSelect, true);
        }
        /// <summary>
        /// The chosen files; null when the dialog is cancelled. Without the existence check a
        /// folder can be chosen through a file name that stands for it.
        /// </summary>
        public static string[] OpenFile(string parTitle, string parFolder, string parFileName, string parFilter, bool parMultiSelect, bool parCheckExists)
        {
            string[] retValue = null;
            try
            {
                OpenFileDialog dlgOpen = new OpenFileDialog
                {
                    Title = parTitle, InitialDirectory = parFolder, FileName = parFileName, Filter = parFilter,
                    Multiselect = parMultiSelect, CheckFileExists = parCheckExists
                };
                retValue = dlgOpen.ShowDialog() == true ? dlgOpen.FileNames : null;
            }
            catch (Exception err) { GearPlatform.ShowException(err, Name, "OpenFile"); }
            return retValue;
        }
        /// <summary>
        /// The chosen file; empty when the dialog is cancelled.
        /// </summary>
        public static string SaveFile(string parTitle, string parFolder, string parFileName, string parFilter)
        {
            string retValue = "";
            try
            {
                SaveFileDialog dlgSave = new SaveFileDialog { Title = parTitle, InitialDirectory = parFolder, FileName = parFileName, Filter = parFilter };
                retValue = dlgSave.ShowDialog() == true ? dlgSave.FileName : "";
            }
            catch (Exception err) { GearPlatform.ShowException(err, Name, "SaveFile"); }
            return retValue;
        }
    }

    /// <summary>
    /// Windows shell helpers.
    /// </summary>
    public static class GearShell
    {
        private const string Name = "GearShell";

        /// <summary>
        /// The target of a shortcut (.lnk); any other name is returned as it is.
        /// </summary>
        public static string ResolveLink(string parFileName)
        {
            if (parFileName == null || !parFileName.EndsWith(".lnk", StringComparison.OrdinalIgnoreCase)) { return parFileName; }
            string retValue = parFileName;
            try
            {
                dynamic dyShell = Activator.CreateInstance(Type.GetTypeFromProgID("WScript.Shell"));
                retValue = (string)dyShell.CreateShortcut(parFileName).TargetPath;
            }
            catch (Exception err) { GearPlatform.ShowException(err, Name, "ResolveLink"); }
            return retValue;
        }
    }
}

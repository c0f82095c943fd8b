/*
 * A base for PDF file wrappers that hold a file name and password and offer open and save hooks in
 * sync and async forms. Every base implementation does nothing and reports success, so a derived
 * class overrides only the forms it supports.
 */
using System;
using System.Threading.Tasks;
using SOLLALIX.Model_Core;

namespace SOLLALIX.Interop_Pdf
{
    public enum PdfOpenMode { None, Read, Write }

    public class BaseFilePDF
    {
        private const string Name = "BaseFilePDF";

        public string atFileName { get; set; }
        /// <summary>
        /// The password starts as an empty string rather than null.
        /// </summary>
        public string atPassword { get; set; } = "";

        /// <summary>
        /// The async forms await GearAsync.WaitBool(true) and return what it yields.
        /// </summary>
        public virtual async Task<bool> SaveFileAsync(string parFileName)
        { return await GearAsync.WaitBool(true); }
        public virtual async Task<bool> SaveFileAsync()
        { return await GearAsync.WaitBool(true); }
        public virtual bool SaveFile(string parFileName) { return true; }
        public virtual bool SaveFile() { return true; }

        public virtual async Task<bool> OpenFileAsync(string parFileName)
        { return await GearAsync.WaitBool(true); }
        public virtual async Task<bool> OpenFileAsync()
        { return await GearAsync.WaitBool(true); }
        public virtual bool OpenFile(string parFileName, string parPassword) { return true; }
        public virtual bool OpenFile(string parFileName) { return true; }
        public virtual bool OpenFile() { return true; }
    }
}

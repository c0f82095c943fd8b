/*
 * Command object that carries browser and download events as named values, with each property
 * mapped by a string key onto the base command's value store. Each new instance takes the static
 * last-known address as its default CefAddress. ParseDownItem copies a CefSharp DownloadItem's
 * suggested file name and MIME type into the command.
 */
using CefSharp;
using SOLLALIX.Model_Command;
using System;

namespace SOLLALIX.Platform_Chromium
{
	/// <summary>
	/// Document Created as WebBrowser command event.
	/// </summary>
	public class CefSharpCmmd : NodeCommand
	{
		private const string Name = "CefSharpCmmd";
		private const string c_addrss = "CefAddress";
		private const string c_url    = "Url";
		private const string c_filenm = "FileName";
		private const string c_mmtype = "MimeType";
		private const string c_dispo  = "Disposition";
		private const string c_speed  = "Speed";
		private const string c_endtm  = "EndTime";
		private const string c_full   = "FullPath";
		private const string c_percent  = "Percent";

		public string atAddress
		{
			get => ValueStr(c_addrss);
			private set => SetValue(c_addrss, value);
		}

		/// <summary>
		/// Static and shared by every instance and every browser; InteropDisplay writes it on each
		/// address change before it builds its command, so the constructor sees the new value.
		/// </summary>
		internal static string atAddressChanged { get; set; } = "";
		public string atUrl      => ValueStr(c_url);
		public string atFileName => ValueStr(c_filenm);
		public string atMimeType => ValueStr(c_mmtype);
		public string atDisposition => ValueStr(c_dispo);
		public string atFullPath => ValueStr(c_full);
		public long   atSpeed    => ValueLng(c_speed);
		public DateTime atEndTime => ValueDateTime(c_endtm);
		public int    atPercent  => ValueInt(c_percent);

		internal bool ParseDownItem(DownloadItem parItem) 
		{
			atSource = "UserDownload";
			SetValue(c_filenm,parItem.SuggestedFileName);
			SetValue(c_mmtype,parItem.MimeType);
			return true;
		}

		internal CefSharpCmmd(Enum parAction) : base(parAction)
		{
			SetDefault(c_addrss, atAddressChanged);
		}
		internal CefSharpCmmd(string parAction) : base(parAction)
		{
			SetDefault(c_addrss, atAddressChanged);
		}

    }
}

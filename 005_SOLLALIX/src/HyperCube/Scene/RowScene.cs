/*
 * Reads and writes one work scene row by column name. Each property gets or sets the column named
 * by its constant, and atOrientation is read back as a sollalix_Orientation value. LandTableScene
 * builds these both from base rows and from the new rows it creates.
 */
using SOLLALIX.Axis_Data;
using SOLLALIX.Internal;
using SOLLALIX.Model_Const;

namespace HyperCube.Scene
{
	internal class RowScene : RawRow
	{
		private const string Name = "RowScene";
		/// <summary>
		/// Column names that the properties below read and write.
		/// </summary>
		private const string c_id = "WorkSceneId";
		private const string c_title = "Title";
		private const string c_bckimg = "BackImage";
		private const string c_bckclr = "BackColor";
		private const string c_bckopa = "BackOpacity";
		private const string c_dspimg = "DisplayImage";
		private const string c_orient = "Orientation";
		private const string c_type = "ProjectType";
		private const string c_apppth = "HyperAppPath";
		private const string c_asspth = "AssemblyPath";
		private const string c_start = "StartClass";
		/// <summary>
		/// Holds the scene id that LandTableScene.Create sets on new rows.
		/// </summary>
		public string atId
		{
			get { return ValueStr(c_id); }
			set { SetValue(c_id, value); }
		}
		public string atTitle
		{
			get { return ValueStr(c_title); }
			set { SetValue(c_title, value); }
		}
		public string atBackImage
		{
			get { return ValueStr(c_bckimg); }
			set { SetValue(c_bckimg, value); }
		}
		public string atBackColor
		{
			get { return ValueStr(c_bckclr); }
			set { SetValue(c_bckclr, value); }
		}
		public string atBackOpacity
		{
			get { return ValueStr(c_bckopa); }
			set { SetValue(c_bckopa, value); }
		}
		public string atDisplayImage
		{
			get { return ValueStr(c_dspimg); }
			set { SetValue(c_dspimg, value); }
		}
		/// <summary>
		/// Stored through SetValue and parsed back with ValueEnum.
		/// </summary>
		public sollalix_Orientation atOrientation
		{
			get { return ValueEnum<sollalix_Orientation>(c_orient); }
			set { SetValue(c_orient, value); }
		}
		public string atType
		{
			get { return ValueStr(c_type); }
			set { SetValue(c_type, value); }
		}
		public string atAppPath
		{
			get { return ValueStr(c_apppth); }
			set { SetValue(c_apppth, value); }
		}
		public string atAssemblyPath
		{
			get { return ValueStr(c_asspth); }
			set { SetValue(c_asspth, value); }
		}
		public string atStartClass
		{
			get { return ValueStr(c_start); }
			set { SetValue(c_start, value); }
		}
		/// <summary>
		/// LandTableScene's indexer passes each base row here.
		/// </summary>
		public RowScene(RawRow parRow) : base(parRow)
		{
		}
	}
}

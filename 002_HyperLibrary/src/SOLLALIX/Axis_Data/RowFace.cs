/*
 * Typed view over one row of the face table that maps the table's column-name constants to
 * properties. Getters read through ValueStr, ValueInt or ValueEnum, and setters write through
 * SetValue on the underlying RawRow. TableFace wraps every RawRow it hands out in a new one of
 * these.
 */
using SOLLALIX.Axis_Data;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Command;
using SOLLALIX.Cube_Const;
using SOLLALIX.Model_Const;

namespace SOLLALIX.Axis_Data
{
	public class RowFace : RawRow
	{
		private const string Name = "RowFace";

		internal const string c_pk_face = "pk_face";
		internal const string c_fk_file = "fk_file";
		internal const string c_hbf_color = "hbf_color";
		internal const string c_hbf_pageid = "hbf_pageid";
		internal const string c_hbf_Content = "hbf_content";
		internal const string c_hbf_comment = "hbf_comment";
		internal const string c_hbf_Orientation = "hbf_orientation";
		internal const string c_hbf_zippath = "hbf_zippath";
		internal const string c_hbf_loaded = "Loaded";

		string atPKey => ValueStr(c_pk_face);
		internal int atPkFace => ValueInt(c_pk_face);
		internal int atFKeyFile { get => ValueInt(c_fk_file); set => SetValue(c_fk_file, value); }
		internal string atColor => ValueStr(c_hbf_color);
		internal string atPageId { get => ValueStr(c_hbf_pageid); set => SetValue(c_hbf_pageid, value); }
		/// <summary>
		/// Reads the same page-id column as a number rather than as text.
		/// </summary>
		internal int atPageInt => ValueInt(c_hbf_pageid);
		internal string atContent { get => ValueStr(c_hbf_Content); set => SetValue(c_hbf_Content, value); }
		internal string atComment { get => ValueStr(c_hbf_comment); set => SetValue(c_hbf_comment, value); }
		internal string atZipPath { get => ValueStr(c_hbf_zippath); set => SetValue(c_hbf_zippath, value); }

		/// <summary>
		/// The orientation column is read and written as a sollalix_Orientation enum value.
		/// </summary>
		sollalix_Orientation atOrientation { get => ValueEnum<sollalix_Orientation>(c_hbf_Orientation); set => SetValue(c_hbf_Orientation, value); }

		public RowFace(RawRow parRawRow) : base(parRawRow) { }
	}
}

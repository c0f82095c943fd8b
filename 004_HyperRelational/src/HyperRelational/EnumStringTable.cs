/*
 * Numbers the string-table entries explicitly from 0 to 13, so each member keeps its value even if
 * members are reordered or new ones are added.
 */
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Platform;

namespace HyperRelational;

internal enum EnumStringTable
{
	Dlg_File_Title = 0,
	Dlg_Filter_APP = 1,
	Dlg_Filter_CSV = 2,
	Dlg_Filter_JSON = 3,
	Dlg_Filter_RDBMS = 4,
	Dlg_Filter_XLSX = 5,
	Dlg_Filter_XML = 6,

	Dlg_SharedTable_Msg = 7,
	Dlg_SharedTable_Title = 8,

	FileType = 9,
	ThrowProjectType = 10,

	throw_object_Implemented = 11,
	throw_empty = 12,
	throw_GeckAdd_Search = 13,
}

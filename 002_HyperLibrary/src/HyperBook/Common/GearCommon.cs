/*
 * Shared enumerations and constant names for the book module: scene-bar actions, reading modes,
 * string-table keys and toolbar identifiers.
 */
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using System.Windows;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Axis_Data;
using SOLLALIX.Model_Command;
using SOLLALIX.Cube_3D;
using SOLLALIX.Platform_3D;
using SOLLALIX.Model_Core;

namespace HyperBook.Common
{
    /// <summary>
    /// FaceGrid tests commands against these values; only BinderyReorder is handled there, and
    /// other values fall through to form-button parsing.
    /// </summary>
    internal enum EnumSceneBar
    {
        None,
        BinderyReorder,
        ProjectCreateRem,
        PromptProject,
        PromptProjectRem,
        FaceSlantUp,
        FaceSlantDn,
        FaceFocus,
        PortraitEnable,
        PortraitMargin,
        PortraitStart,
        PortraitReset,
        WebOptions,
        tbarCriteriaResult,
        tbarGoToFace,
        tbarRetrieve,
        BurgerMenu
    }

    internal enum EnumReadMode
    {
        None,
        ScrollOnly,
        FullMode
    }

    internal enum EnumStringTable
    {
        ThrowProjectType,
        Dlg_File_Title,
        Dlg_Filter_Image,
        Dlg_Filter_Pdf,
        Dlg_Filter_Pptx,
        Dlg_Filter_UrlList,
        throw_object_Implemented,
        throw_invalid_file
    }

    internal static class GearCommonConst
    {
        /// <summary>
        /// Names used to identify toolbar items; each value equals its constant's name.
        /// </summary>
        internal const string c_tBarReadMode = "tBarReadMode";
        internal const string c_tBarFilterResult = "tBarFilterResult";

    }

}

/*
 * Declares a set of named button identifiers with no explicit values, so each member takes the
 * next integer from zero upward in declaration order.
 */
namespace SOLLALIX.Axis_Flatland
{
    public enum hcFormButton
    {
        /// <summary>
        /// As the zero member, None is what an unassigned field or default instance of this type
        /// holds.
        /// </summary>
        None,

        tbarFormApply,

        tbarFormAdd,

        tbarFormPrevious,

        tbarFormNext,

        tbarFormDel,

        tbarFieldsPerRowPlus,

        tbarFieldsPerRowLess,

        tbarFormBack,

        tbarFormRefresh,

        tbarFaceRefresh,

        tbarFormCopy,

        FilterSort,

        SortOnly,

        FullTable,

        Refresh,

        /// <summary>
        /// Each member's integer depends on its position, so inserting or reordering members shifts
        /// every later value wherever these are stored or compared numerically.
        /// </summary>
        tbarGridEdit,
        tbarGridAdd,
        tbarGridPrevious,
        tbarGridNext,
        tbarGridDel,
        tbarGridCriteria,
        tbarGridRefresh,
        tbarGridCopy,

        tbarMasterVisible,
        tbarDetailVisible,
        tbarDetailToggle,
        tbarDetailTab,

        tbarFieldEmpty,
        tbarFieldWidthPlus,
        tbarFieldWidthLess,

        tbarInfoDisplayField,
        tbarInfoClose,
        FieldWidthLess,
        FieldWidthPlus,
        FieldHeightLess,
        FieldHeightPlus,
        tbarFormToggle,
        DataClear,
        EditApply,
        EditCopy,
        EditDelete,
        EditInsert,
        EditResult,
        HideFilter,
        OpenGrid,
        cmCopyCell,
        cmEdit,
        cmFilter,
        cmMenu,
        cmPageNext,
        cmPagePrev,
        hcDataGrid,
        hcEditFormBack,
        hcEditFormNext,
        hcEditFormPrev,
        hcFindFilter,
        hcGridOpen,
        hcGridPrompt,
        hcPageNext,
        hcPagePrev,
        hcPromptBack,
        /// <summary>
        /// Appending new members after this one leaves all earlier integers unchanged.
        /// </summary>
        hcPromptSearch,
    }
}

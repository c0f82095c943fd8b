namespace SOLLALIX.Axis_Flatland
{
    /// <summary>
    /// Enum values are implicit and sequential, so inserting a member shifts every later value; add
    /// new buttons at the end if values are stored or compared numerically.
    /// </summary>
    public enum hcFormButton
    {
        /// <summary>
        /// Default value of the enum, zero, used when no button applies.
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
        BackEdit,
        DataClear,
        DetailVisible,
        EditApply,
        EditCopy,
        EditDelete,
        EditInsert,
        EditResult,
        Filter,
        FindToggle,
        HelpToggle,
        HideFilter,
        InfoCancel,
        InfoGo,
        InfoToggle,
        LessFields,
        ListToggle,
        MasterVisible,
        MoreFields,
        OpenGrid,
        OrderBy,
        cmCopyCell,
        cmDetailPrompt,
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
        hcPrompt,
        hcPromptBack,
        hcPromptList,
        hcPromptOpen,
        hcPromptSearch,
        hcPromptSort,
        hcResultSearch,
    }
}

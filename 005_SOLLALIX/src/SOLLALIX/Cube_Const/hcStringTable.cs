/*
 * Keys for string-table entries such as dialog titles, prompts and exception messages. Values
 * follow declaration order from zero, so inserting a member shifts every later value.
 */
namespace SOLLALIX.Cube_Const {
    public enum hcStringTable {
        ConfirmLeave,
        ExitTitle,
        FileExist,
        InvokeMethodNotFound,
        LanguageTitle,
        NeedRestart,
        OpenDlgTitle,
        ParseDbl,
        SaveDlgFilter,
        SaveDlgTitle,
        UnsavedChanged,
        UnsavedData,
        throw_Data_Command,
        throw_Data_RequiredField,
        throw_object_Implemented,
        throw_object_found,
        throw_input_required,
        throw_method_params,
        throw_enter_parameter,
        throw_invalid_user_pass,
        FilterOptions,
        OrderOptions,
        ERR_REGEXP_CODE,
    }
}

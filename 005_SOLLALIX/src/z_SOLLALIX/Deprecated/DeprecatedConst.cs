namespace z_SOLLALIX.Deprecated
{
    /// <summary>
    /// Scene commands of a record edit, by the row's state.
    /// </summary>
    internal enum hcSceneCommand { SceneINS, SceneUPD }

    /// <summary>
    /// Fields that a record edit fills by itself.
    /// </summary>
    internal enum hcTableField { LastUpd }

    /// <summary>
    /// Style ids of the form controls.
    /// </summary>
    internal enum hcCtrlStyle { FormLabel }
}

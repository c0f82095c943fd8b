/*
 * Declares view modes whose implicit integers run from zero in declaration order, making None the
 * default value.
 */
using SD = System.Diagnostics;
using SW = System.Windows;
using SWC = System.Windows.Controls;
using SWD = System.Windows.Data;
using SWI = System.Windows.Input;
using SWM = System.Windows.Media;
using System;

namespace SOLLALIX.View_Const
{
    public enum hcFormViewMode
    {
        None,

        Custom,

        Detail,

        FaceTexture,

        Info,

        Single,
        /// <summary>
        /// Adding members after Popup keeps these earlier values stable.
        /// </summary>
        hcAuto,
        hcMaximize,
        hcMedium,
        hcMinimize,
        Section,
        Popup,
    }
}

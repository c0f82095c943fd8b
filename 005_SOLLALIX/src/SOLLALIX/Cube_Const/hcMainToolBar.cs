/*
 * Identifiers for main toolbar actions, such as face navigation, zoom, shift, full screen and
 * back; None is the zero default.
 */
namespace SOLLALIX.Cube_Const {
    public enum hcMainToolBar {
        None,
        FaceFirst,
        FaceForward,
        FaceBackward,
        FaceLast,
        FaceEdit,
        FaceSolve,
        FaceSlantUp,
        FaceSlantDn,
        tbarCopyFace,
        tbarShift1,
        tbarShift2,
        tbarZoomLess,
        tbarZoomPlus,
        FullScreen,
        tbarTravl,
        tbarWebBr,
        InteractCenter,
        tbarMainBack
    }
}

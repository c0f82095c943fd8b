/*
 * Launcher actions such as successful login, new or opened scene, menu save or config, deploy,
 * reset and exit; None is zero.
 */
namespace SOLLALIX.Internal {
    internal enum EnumLauncherAction {
        None,
        tbarCriteriaResult,
        SceneLoginOK,
        hcStartMenuHide,
        TabSave,
        TabScene,
        hcSceneNew,
        hcSceneOpen,
        hcStartMenuSave,
        hcStartMenuConfig,
        hcLauncherDeploy,
        hcLauncherReset,
        hcLauncherExit,
        tbarTravl
    }
}

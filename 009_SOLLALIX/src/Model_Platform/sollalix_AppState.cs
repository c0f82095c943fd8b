namespace SOLLALIX.Model_Platform
{
    /// <summary>
    /// Listed in the order of the normal startup flow; Success loops back into a new ModelLoading.
    /// </summary>
    public enum sollalix_AppState
    {
        None,
        ModelLoading, // occurs everytime you connects to server
        ModelSuccess, // occurs when the application completely loaded every Model
        ViewLoading, // after all models loaded, teh application load all the UI assets like skins and themes
        Open, // starts using the GUI
        Success, // close the application and tries a new loop
        UpdateStarted, // when updates are available (and the client is ready) updates the components
        LoadFail,
        Closing,
        Closed,
        StartingOS,
        Starting,
        Full,
        SetLaunch,
        ProjectOpen,
        ErrorClose,
    }
}

/*
 * Names the product features that classes are tagged with through Feature attributes; members take
 * implicit values counted from zero, so InstallSoftware is 0 and ACMCOMM, the last, is 26.
 */
namespace SYVERIO.Connectivity.Mimeto.Utilities
{
    /// <summary>
    /// Values are used as attribute arguments; reordering or inserting members changes the
    /// underlying numbers of those after it.
    /// </summary>
    public enum Feature
    {
        InstallSoftware,
        UninstallSoftware,
        UpgradeSoftware,
        LaunchSoftware,
        ViewInformationAboutMIMETO,
        ViewHelpInformationForMIMETO,
        ExitApplication,
        PauseUnpauseMIMETO,
        /// <summary>
        /// Both state classes carry this tag together with HandleDeviceDisconnection and
        /// ProvidePassthroughBetweenClientAndDevice.
        /// </summary>
        HandleDeviceConnectionAndAssociation,
        HandleClientConnectionAndCommunication,
        MultipleSimultaneousDeviceConnections,
        MultipleSimultaneousClientApplications,
        HandleDeviceDisconnection,
        HandleClientDisconnection,
        ProvidePassthroughBetweenClientAndDevice,
        LoadOnStartup,
        /// <summary>
        /// ConfigException carries this tag.
        /// </summary>
        HandleUnrecoverableErrors,
        RepondAppropriatelyToFastUserSwitch,
        MIMETOIconAndCurrentStatus,
        CAT_2_Status,
        Errors,
        CAT_3_Configuration,
        CONTINUACOMM,
        CONTINUA_USB_DEVICES,
        /// <summary>
        /// The received-message event arguments carry this tag together with CLASSICACM_RAWDATA and
        /// ACMCOMM.
        /// </summary>
        MIMETO_RAW_DATA,
        CLASSICACM_RAWDATA,
        ACMCOMM,
    }
}

/*
 * Declares four option enums whose members have no explicit values, so they number from zero in
 * order and reordering changes them.
 */
namespace Zennotia.CalApp.Common
{
    public enum TimeStampBase
    {
        GPSEpoch,
        UnixTime
    }

    public enum FirmwareUpdateOption
    {
        Auto,
        Never,
        Always
    }

    public enum RetryRequest
    {
        Success,
        FailedNoRetry,
        FailedRetry
    }

    public enum FileTransferProtocol
    {
        XModem,
        YModem,
        ZModem
    }
}

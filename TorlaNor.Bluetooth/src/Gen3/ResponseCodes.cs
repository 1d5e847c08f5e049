/*
 * Holds the reply text the Gen3 proxy treats as a successful command.
 */
namespace TorlaNor.Bluetooth.Gen3
{
    public static class ResponseCodes
    {
        public static readonly string SuccessCode = "success";
    }
}

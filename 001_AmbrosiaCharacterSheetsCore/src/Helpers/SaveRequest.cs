/*
 * Exposes one static, process-wide integer counter that any code can read or change.
 */
namespace AmbrosiaCharacterSheets.Core.Helpers
{
    public static class SaveRequest
    {
        public static int NumberOfRequests;
    }
}

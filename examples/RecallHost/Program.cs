using System;

namespace Pelvevel.Messaging.RecallService
{
    /// <summary>
    /// Does what the recall service does with a provider: RecallHost "query" "recall folder" userGUID
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            IRecallService recallService = new AzureADRecallServiceProvider();
            try
            {
                IRetrieveResult result = recallService.Retrieve(args[0], args[1], args[2]);
                Console.WriteLine("{0} {1}", result.ContentType, result.FilePath);
                return 0;
            }
            catch (InvalidOperationException ex)
            {
                // On failure the provider puts its numeric code in Data["ErrorCode"]; the tests
                // expect -1 for a refused restore or an invalid item name.
                Console.WriteLine("Error {0}: {1}", ex.Data["ErrorCode"], ex.Message);
                return 1;
            }
        }
    }
}

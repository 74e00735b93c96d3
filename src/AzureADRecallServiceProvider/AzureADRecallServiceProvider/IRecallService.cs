/*
 * Contract the host calls: Retrieve stages an archived item in a recall folder, and ParseParameter
 * decodes its query.
 */
namespace Pelvevel.Messaging.RecallService
{
    public interface IRecallService
    {
        IRetrieveResult Retrieve(string retrieveParameters, string retrieveLocation, string userGUID);

        IRestoreResult Restore(string restoreParameters);

        RecallParameter ParseParameter(string recallParameters);
    }
}

/*
 * Read-only outcome of Retrieve: the staged file's content type, paths and error code.
 */
namespace Pelvevel.Messaging.RecallService
{
    public interface IRetrieveResult
    {
        string ContentType { get; }
        string FilePath { get; }
        string FileName { get; }
        string ErrorCode { get; }
    }
}

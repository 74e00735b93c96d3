/*
 * Marker result type for Restore, declaring no members to read.
 */
namespace Pelvevel.Messaging.RecallService
{
    public interface IRestoreResult
    {
    }
}

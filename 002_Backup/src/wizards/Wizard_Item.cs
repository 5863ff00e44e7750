/*
 * Members a wizard item implements: id, job name, and options accessors.
 */
namespace Backup.wizards
{
    public interface Wizard_Item
    {
        int GetItemId();
        string GetJobName();
        uint GetOptions();
        void SetOptions(uint hContext, uint wizardId, uint jobObjectId);
    }
}

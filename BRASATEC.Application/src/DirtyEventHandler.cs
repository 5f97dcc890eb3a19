/*
 * Signature of handlers told when an object's dirty state changes.
 */
namespace BRASATEC.Application
{
    public delegate void DirtyEventHandler(object sender, DirtyEventArgs e);
}

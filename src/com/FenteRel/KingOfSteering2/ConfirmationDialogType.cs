/*
 * Kinds of confirmation dialog, named by their button pair.
 */
namespace com.FenteRel.KingOfSteering2
{
    public enum ConfirmationDialogType
    {
        YesNo, OkCancel, AllowDeny, InAppAdCancel
    }
}

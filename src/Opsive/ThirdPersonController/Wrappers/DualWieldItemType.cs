namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// The DualWieldItemType wrapper contains the same functionality as the base DualWieldItemType class.
    /// </summary>
    public class DualWieldItemType : Opsive.ThirdPersonController.DualWieldItemType
    {
    }
}

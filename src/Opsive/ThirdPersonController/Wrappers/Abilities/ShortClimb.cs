using Opsive.ThirdPersonController.Input;
using Opsive.ThirdPersonController.Wrappers;
namespace Opsive.ThirdPersonController.Wrappers.Abilities
{
    /// <summary>
    /// Wrapper for the short climb ability.
    /// </summary>
    public class ShortClimb : Opsive.ThirdPersonController.Abilities.ShortClimb
    {
    }
}

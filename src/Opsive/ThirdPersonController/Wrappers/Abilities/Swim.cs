using Opsive.ThirdPersonController.Input;

namespace Opsive.ThirdPersonController.Wrappers.Abilities
{
    /// <summary>
    /// Wrapper for the swim ability.
    /// </summary>
    public class Swim : Opsive.ThirdPersonController.Abilities.Swim
    {
    }
}

using Opsive.ThirdPersonController.Input;

namespace Opsive.ThirdPersonController.Wrappers.Abilities
{
    /// <summary>
    /// Wrapper for the speed change ability.
    /// </summary>
    public class SpeedChange : Opsive.ThirdPersonController.Abilities.SpeedChange
    {
    }
}

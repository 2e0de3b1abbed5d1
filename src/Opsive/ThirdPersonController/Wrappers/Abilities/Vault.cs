using Opsive.ThirdPersonController.Input;

namespace Opsive.ThirdPersonController.Wrappers.Abilities
{
    /// <summary>
    /// Wrapper for the vault ability
    /// </summary>
    public class Vault : Opsive.ThirdPersonController.Abilities.Vault
    {
    }
}

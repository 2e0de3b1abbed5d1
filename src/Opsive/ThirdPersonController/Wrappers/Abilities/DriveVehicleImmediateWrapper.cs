/*
 * Declares empty subclasses that reuse the same-named ability classes, unchanged, under a second
 * namespace.
 */
namespace Opsive.ThirdPersonController.Wrappers.Abilities
{
    public class Fall : Opsive.ThirdPersonController.Abilities.Fall
    {
    }

    public class Fly : Opsive.ThirdPersonController.Abilities.Fly
    {
    }

    public class Generic : Opsive.ThirdPersonController.Abilities.Generic
    {
    }
}

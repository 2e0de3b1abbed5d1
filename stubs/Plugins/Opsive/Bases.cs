// Stand-in for Opsive's third-person controller components the game only subclasses in its wrappers (no member is called on them), and namespaces it only imports.
using UnityEngine;

namespace Opsive.ThirdPersonController
{
    public class AnimatedInteractable : MonoBehaviour { }
    public class CharacterFootTrigger : MonoBehaviour { }
    public class CharacterFootsteps : MonoBehaviour { }
    public class CharacterIK : MonoBehaviour { }
    public class CharacterRagdoll : MonoBehaviour { }
    public class CharacterRespawner : MonoBehaviour { }
    public class ClimbableObject : MonoBehaviour { }
    public class DecalManager : MonoBehaviour { }
    public class DecalRemover : MonoBehaviour { }
    public class HealthPickup : MonoBehaviour { }
    public class Interactable : MonoBehaviour { }
    public class ItemColliderPositioner : MonoBehaviour { }
    public class ItemExtension : MonoBehaviour { }
    public class ItemPickup : MonoBehaviour { }
    public class ItemPlacement : MonoBehaviour { }
    public class LaserSight : MonoBehaviour { }
    public class LayerManager : MonoBehaviour { }
    public class MagicItemParticle : MonoBehaviour { }
    public class MeleeWeaponExtension : MonoBehaviour { }
    public class MeleeWeaponHitbox : MonoBehaviour { }
    public class MoveableObject : MonoBehaviour { }
    public class MovingPlatform : MonoBehaviour { }
    public class MuzzleFlash : MonoBehaviour { }
    public class NavMeshAgentBridge : MonoBehaviour { }
    public class NetworkEventManager : MonoBehaviour { }
    public class NetworkMonitor : MonoBehaviour { }
    public class ObjectManager : MonoBehaviour { }
    public class ParticleRemover : MonoBehaviour { }
    public class PointClickControllerHandler : MonoBehaviour { }
    public class Projectile : MonoBehaviour { }
    public class PullableObject : MonoBehaviour { }
    public class PushableObject : MonoBehaviour { }
    public class Respawner : MonoBehaviour { }
    public class RideableObject : MonoBehaviour { }
    public class Shell : MonoBehaviour { }
    public class ShootableWeaponExtension : MonoBehaviour { }
    public class SpawnSelection : MonoBehaviour { }
    public class Tracer : MonoBehaviour { }
    public class Water : MonoBehaviour { }
    public class WeaponExtension : MonoBehaviour { }
    public class Grenade : Item { }
    public class MagicItem : Item { }
    public class MeleeWeapon : Item { }
    public class Shield : Item { }
    public class ThrowableItem : Item { }
}

namespace Opsive.ThirdPersonController.Abilities
{
    public class Fall : Ability { }
    public class Fly : Ability { }
    public class Generic : Ability { }
    public class Hang : Ability { }
    public class HeightChange : Ability { }
    public class Interact : Ability { }
    public class Jump : Ability { }
    public class LedgeStrafe : Ability { }
    public class MoveObject : Ability { }
    public class PickupItem : Ability { }
    public class Push : Ability { }
    public class QuickMovement : Ability { }
    public class RestrictRotation : Ability { }
    public class Ride : Ability { }
    public class Roll : Ability { }
    public class ShortClimb : Ability { }
    public class SpeedChange : Ability { }
    public class Swim : Ability { }
    public class Vault : Ability { }
}

namespace Opsive.ThirdPersonController.UI
{
    public class AbilityIndicatorMonitor : MonoBehaviour { }
    public class CrosshairsMonitor : MonoBehaviour { }
    public class GenericMonitor : MonoBehaviour { }
    public class HealthMonitor : MonoBehaviour { }
    public class HitIndicatorMonitor : MonoBehaviour { }
    public class ImageFader : MonoBehaviour { }
    public class ItemMonitor : MonoBehaviour { }
    public class ItemWheelMonitor : MonoBehaviour { }
    public class ItemWheelSliceMonitor : MonoBehaviour { }
    public class SniperScopeMonitor : MonoBehaviour { }
}

namespace Opsive.ThirdPersonController.Abilities.Items { }
namespace Opsive.ThirdPersonController.Items.Actions { }
namespace Opsive.UltimateInventorySystem.UI.Views.ItemActionViews { }
namespace Opsive.Shared.Game { public class StateInfo { } }

/*
 * Controls which outfit pieces a character shows, and when its body, hand and head accessories
 * render. Outfit pieces come from five inspector-assigned lists: presets, head accessories,
 * shirts, pants and shoes. The SetCharacter* methods keep one entry of a list, or none, and
 * destroy the rest. Picking a preset clears the shirt and pants lists, and picking a shirt or
 * pants clears the preset list. Static control-toggle events from PlayerControl,
 * PlayerControlNetwork and NetworkCharacter, subscribed only while enabled, lead to ToggleHead.
 * ToggleHead swaps body and hand rendering according to the character's current control type, and
 * isVisible, set by ChangePlayerVisibility, gates it.
 */
using UnityEngine;
using System.Collections.Generic;
using TorveVel.Templates.CarConfigurations;
using Opsive.ThirdPersonController;

namespace  com.FenteRel.KingOfSteering2
{
    public partial class PlayerConfigureHelper : MonoBehaviour
    {
        /// <summary>
        /// Read live on every access rather than cached, so it follows state changes made
        /// elsewhere. A local PlayerControl takes priority over a NetworkCharacter on the same
        /// object, and an object with neither counts as FreeRoam.
        /// </summary>
        public PlayerControlType ControlType
        {
            get
            {
                if (GetComponent<PlayerControl>() != null)
                    return GetComponent<PlayerControl>().GetPlayerControllType();
                else if (GetComponent<NetworkCharacter>() != null)
                    return GetComponent<NetworkCharacter>().GetPlayerControllType();
                else
                    return PlayerControlType.FreeRoam;
            }
        }
        public SkinnedMeshRenderer body;
        public SkinnedMeshRenderer hand;
        /// <summary>
        /// Each list holds pre-placed outfit objects indexed by the value passed to the matching
        /// SetCharacter* method. Entries become null once destroyed, so every loop here skips null
        /// slots.
        /// </summary>
        public List<GameObject> allPresets, allHeadAccessory, allShirts, allPants, allShoes;
        internal bool isNetworkPlayer = false;
        /// <summary>
        /// Set only by ChangePlayerVisibility. While false, ToggleHead changes nothing, so a
        /// control toggle cannot re-enable the body or hand renderers of a hidden character.
        /// </summary>
        internal bool isVisible = true;
        void Start()
        {

            
        }

        /// <summary>
        /// The events are static, so this component reacts to toggles raised by any player
        /// instance, not only its own. Pairing with OnDisable keeps disabled or destroyed helpers
        /// off those static invocation lists.
        /// </summary>
        private void OnEnable()
        {
            PlayerControl.togglePlayerControl += PlayerControl_togglePlayerControl;
            PlayerControlNetwork.togglePlayerControl += PlayerControlNetwork_togglePlayerControl;
            // Overload resolution against each event's delegate type picks which
            // PlayerControl_togglePlayerControl overload is attached here and at the matching
            // unsubscribe.
            NetworkCharacter.togglePlayerControl += PlayerControl_togglePlayerControl;
        }

        private void OnDisable()
        {
            PlayerControl.togglePlayerControl -= PlayerControl_togglePlayerControl;
            PlayerControlNetwork.togglePlayerControl -= PlayerControlNetwork_togglePlayerControl;
            NetworkCharacter.togglePlayerControl -= PlayerControl_togglePlayerControl;
        }
        /// <summary>
        /// Activates or deactivates every surviving outfit object and both body renderers in one
        /// pass. Because the SetCharacter* methods destroy unchosen entries, showing again brings
        /// back only the pieces still selected.
        /// </summary>
        public void ChangePlayerVisibility(bool state)
        {
            isVisible = state;
          
            for (int i = 0; i < allPresets.Count; i++)
            {
                if(allPresets[i]!=null)
                    allPresets[i].SetActive(state);
            }
            for (int i = 0; i < allHeadAccessory.Count; i++)
            {
                if (allHeadAccessory[i] != null)
                    allHeadAccessory[i].SetActive(state);
            }
            for (int i = 0; i < allShirts.Count; i++)
            {
                if (allShirts[i] != null)
                    allShirts[i].SetActive(state);
            }
            for (int i = 0; i < allPants.Count; i++)
            {
                if (allPants[i] != null)
                    allPants[i].SetActive(state);
            }
            for (int i = 0; i < allShoes.Count; i++)
            {
                if (allShoes[i] != null)
                    allShoes[i].SetActive(state);
            }
            // The renderers are only enabled here, not their objects, so ToggleHead can later flip
            // them individually.
            hand.enabled = state;
            body.enabled = state;
        }

        /// <summary>
        /// Switches the renderer rather than the GameObject, so accessories stay active and keep
        /// their selection while only their drawing is hidden. Each surviving accessory needs a
        /// SkinnedMeshRenderer for this to succeed.
        /// </summary>
        void ToggleHeadAccesories(bool state)
        {
            for (int i = 0; i < allHeadAccessory.Count; i++)
            {
                if(allHeadAccessory[i]!=null)
                    allHeadAccessory[i].GetComponent<SkinnedMeshRenderer>().enabled = state;
               
            }

        }

        /// <summary>
        /// In any non-FreeRoam mode, the body and head accessories follow state while the hand does
        /// the opposite. With true, for example, the body and accessories draw and the hand is
        /// hidden. In FreeRoam everything is shown whatever state is.
        /// </summary>
        public void ToggleHead(bool state)
        {
            if (isVisible)
            {
                // Compares against the character's current mode, not the mode carried by the
                // triggering event.
                if (ControlType != PlayerControlType.FreeRoam)
                {
                    body.enabled = state;
                    hand.enabled = !state;
                    ToggleHeadAccesories(state);
                }
                else
                {
                    body.enabled = true;
                    hand.enabled = true;
                    ToggleHeadAccesories(true);
                }
            }
        }

        /// <summary>
        /// Only entering a non-FreeRoam mode acts here. Leaving to FreeRoam produces no call, so
        /// the renderers keep their last settings until another call.
        /// </summary>
        private void PlayerControlNetwork_togglePlayerControl(PlayerControlType control)
        {
            if (control != PlayerControlType.FreeRoam)
                ToggleHead(true);
        }

        /// <summary>
        /// Handles the NetworkCharacter event and ignores contactCar and player, so the toggle of
        /// any networked character reaches this helper.
        /// </summary>
        void PlayerControl_togglePlayerControl(PlayerControlType control, CarPropertyAssigner contactCar, NetworkCharacter player)
        {
            if (control != PlayerControlType.FreeRoam)
                ToggleHead(true);
        }

        /// <summary>
        /// Handles the local PlayerControl event with the same rule as the other handlers. The
        /// player argument is not checked against this object.
        /// </summary>
        void PlayerControl_togglePlayerControl(PlayerControlType control, CarPropertyAssigner contactCar, PlayerControl player)
        {
            if (control != PlayerControlType.FreeRoam)
                ToggleHead(true);
        }
        
        /// <summary>
        /// Index -1 destroys every preset. Any other index keeps only that entry and then clears
        /// the shirt and pants lists. For example, with three presets and index 2, presets 0 and 1
        /// are destroyed, the list becomes [null, null, preset2], and preset2 is shown.
        /// </summary>
        public void SetCharacterPreset(int index)
        {
            for (int i = 0; i < allPresets.Count; i++)
            {
                if (allPresets[i] != null)
                    allPresets[i].SetActive(false);
            }
            // The mutual calls with SetCharacterShirt and SetCharacterPants end after one level,
            // because each passes -1, which takes the branch that makes no further calls.
            if (index != -1)
            {              
                for (int i = 0; i < allPresets.Count; i++)
                {
                    if (i != index)
                    {
                        if (allPresets[i] != null)
                        {
                            Destroy(allPresets[i]);
                            allPresets[i] = null;
                        }
                    }
                }

                // With an index at or past Count, every entry has already been destroyed above, so
                // nothing is shown and the list ends all null.
                if (index < allPresets.Count)
                {
                    if (allPresets[index] != null)
                    {
                        allPresets[index].SetActive(true);
                        // Only the kept preset gets the light intensity, applied after it is
                        // activated.
                        SetLightIntensity(allPresets[index].GetComponent<SkinnedMeshRenderer>());
                    }
                }
                // A preset replaces separate clothing, so both clothing lists are emptied by
                // destroying all their entries.
                SetCharacterShirt(-1);
                SetCharacterPants(-1);
            }
            else
            {
                // Clearing is permanent: destroyed slots cannot be re-selected later through this
                // list.
                for (int i = 0; i < allPresets.Count; i++)
                {
                    if (allPresets[i] != null)
                    {
                        Destroy(allPresets[i]);
                        allPresets[i] = null;
                    }
                }
            }
        }
        /// <summary>
        /// Follows the same keep-one-or-destroy-all rule as the preset list, but has no effect on
        /// other lists.
        /// </summary>
        public void SetCharacterHeadAccessories(int index)
        {
            for (int i = 0; i < allHeadAccessory.Count; i++)
            {
                if (allHeadAccessory[i] != null)
                {
                    allHeadAccessory[i].SetActive(false);
                    // Light intensity is applied to every surviving accessory before the unchosen
                    // ones are destroyed, so the kept one has it too.
                    SetLightIntensity(allHeadAccessory[i].GetComponent<SkinnedMeshRenderer>());
                }
            }
           
            if (index != -1)
            {
                for (int i = 0; i < allHeadAccessory.Count; i++)
                {
                    if (i != index)
                    {
                        if (allHeadAccessory[i] != null)
                        {
                            Destroy(allHeadAccessory[i]);
                            allHeadAccessory[i] = null;
                        }
                    }
                }

                // An index at or past Count leaves the list with no accessory, since all entries
                // were destroyed in the loop above.
                if (index < allHeadAccessory.Count)
                {
                    if (allHeadAccessory[index] != null)
                    {
                        allHeadAccessory[index].SetActive(true);
                    }
                }
            }
            else
            {
                for (int i = 0; i < allHeadAccessory.Count; i++)
                {
                    if (allHeadAccessory[i] != null)
                    {
                        Destroy(allHeadAccessory[i]);
                        allHeadAccessory[i] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the chosen shirt or destroys them all when given -1. Choosing a real shirt removes
        /// every preset, because presets and separate clothing are never kept together.
        /// </summary>
        public void SetCharacterShirt(int index)
        {
            for (int i = 0; i < allShirts.Count; i++)
            {
                if (allShirts[i] != null)
                {
                    allShirts[i].SetActive(false);
                    SetLightIntensity(allShirts[i].GetComponent<SkinnedMeshRenderer>());
                }
            }
            if (index != -1)
            {
                for (int i = 0; i < allShirts.Count; i++)
                {
                    if (i != index)
                    {
                        if (allShirts[i] != null)
                        {
                            Destroy(allShirts[i]);
                            allShirts[i] = null;
                        }
                    }
                }
                // For example, with shirts [s0, s1, s2] and index 1, s0 and s2 are destroyed and
                // nulled, and s1 is shown.
                if (index < allShirts.Count)
                {
                    if (allShirts[index] != null)
                    {
                        allShirts[index].SetActive(true);

                    }
                }
                // Preset is cleared with -1, which does not call back into the shirt or pants
                // lists.
                SetCharacterPreset(-1);
            }
            else
            {
                for (int i = 0; i < allShirts.Count; i++)
                {
                    if (allShirts[i] != null)
                    {
                        Destroy(allShirts[i]);
                        allShirts[i] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Same rule as SetCharacterShirt, applied to the pants list, and it likewise clears the
        /// presets when a real index is given.
        /// </summary>
        public void SetCharacterPants(int index)
        {
            for (int i = 0; i < allPants.Count; i++)
            {
                if (allPants[i] != null)
                {
                    allPants[i].SetActive(false);
                    SetLightIntensity(allPants[i].GetComponent<SkinnedMeshRenderer>());
                }
            }
            if (index != -1)
            {
                for (int i = 0; i < allPants.Count; i++)
                {
                    if (i != index)
                    {
                        if (allPants[i] != null)
                        {
                            Destroy(allPants[i]);
                            allPants[i] = null;
                        }
                    }
                }
                if (index < allPants.Count)
                {
                    if (allPants[index] != null)
                    {
                        allPants[index].SetActive(true);

                    }
                }
                // Clears presets so that a preset and separate pants never stay together.
                SetCharacterPreset(-1);
            }
            else
            {
                for (int i = 0; i < allPants.Count; i++)
                {
                    if (allPants[i] != null)
                    {
                        Destroy(allPants[i]);
                        allPants[i] = null;
                    }
                }
            }
        }
        /// <summary>
        /// Shoes are independent of presets and the other clothing lists, so only the shoe list
        /// changes.
        /// </summary>
        public void SetCharacterShoes(int index)
        {
            for (int i = 0; i < allShoes.Count; i++)
            {
                if (allShoes[i] != null)
                {
                    allShoes[i].SetActive(false);
                    SetLightIntensity(allShoes[i].GetComponent<SkinnedMeshRenderer>());
                }
            }
            if (index != -1)
            {
                for (int i = 0; i < allShoes.Count; i++)
                {
                    if (i != index)
                    {
                        if (allShoes[i] != null)
                        {
                            Destroy(allShoes[i]);
                            allShoes[i] = null;
                        }
                    }
                }
                if (index < allShoes.Count)
                {
                    if (allShoes[index] != null)
                    {
                        allShoes[index].SetActive(true);
                        
                    }
                }
            }
            else
            {
                for (int i = 0; i < allShoes.Count; i++)
                {
                    if (allShoes[i] != null)
                    {
                        Destroy(allShoes[i]);
                        allShoes[i] = null;
                    }
                }
            }
        }
        /// <summary>
        /// Assigns 0.65 to the "_LightIntensity" float on every material of the given renderer. The
        /// renderer must be non-null, and the value has an effect only where the shader declares
        /// that property.
        /// </summary>
        void SetLightIntensity(SkinnedMeshRenderer skinRenderer)
        {
            for (int i = 0; i < skinRenderer.materials.Length; i++)
            {
                skinRenderer.materials[i].SetFloat("_LightIntensity", 0.65f);
            }
        }
      
    }
}

/*
 * Wraps the Pollfish survey plugin. Awake registers this GameObject's name with it, Start
 * initializes it, and OnEnable and OnDisable attach and detach handlers for the plugin's events.
 * Each handler re-raises a matching static event for the rest of the game and updates private
 * flags that track whether a survey was received, completed or rejected. InitializePollfish clears
 * those flags. It runs again after a completion, when availability is queried while false, and
 * when ShowSurvey cannot show a survey.
 */
using UnityEngine;

namespace com.FenteRel.KingOfSteering2
{
    public class PollfishManager : MonoBehaviour
    {
        public static PollfishManager Instance;

        /// <summary>
        /// Only surveyReceived with at least two comma-separated parts sets this true; the other
        /// handlers and every initialization clear it.
        /// </summary>
        private bool isSurveyAvalable;
        private bool isSurveyComplate;
        private bool isSurveyRejected;

        public bool isDebugMode;


        public delegate void OnSurveyAvailable();

        /// <summary>
        /// Static events are shared across instances, and a subscriber stays registered until it
        /// removes itself.
        /// </summary>
        public static event OnSurveyAvailable onSurveyAvailable;

        public delegate void OnSurveyNotAvailable();

        public static event OnSurveyNotAvailable onSurveyNotAvailable;

        public delegate void OnSurveyRejected();

        public static event OnSurveyRejected onSurveyRejected;

        public delegate void OnSurveyCompleted();

        public static event OnSurveyCompleted onSurveyCompleted;

        public delegate void OnSurveyOpened();

        public static event OnSurveyOpened onSurveyOpened;

        public delegate void OnSurveyClosed();

        public static event OnSurveyClosed onSurveyClosed;

        public delegate void OnUserNotEligibleToStartSurvey();

        public static event OnUserNotEligibleToStartSurvey onUserNotEligibleToStartSurvey;

        /// <summary>
        /// The null check makes raising with no subscribers a no-op. Each Raise method below
        /// follows the same pattern.
        /// </summary>
        private void RaiseOnSurveyAvailable()
        {
            if (onSurveyAvailable != null)
            {
                onSurveyAvailable.Invoke();
            }
        }

        private void RaiseOnSurveyNotAvailable()
        {
            if (onSurveyNotAvailable != null)
            {
                onSurveyNotAvailable.Invoke();
            }
        }

        private void RaiseOnSurveyRejected()
        {
            if (onSurveyRejected != null)
            {
                onSurveyRejected.Invoke();
            }
        }

        private void RaiseOnSurveyCompleted()
        {
            if (onSurveyCompleted != null)
            {
                onSurveyCompleted.Invoke();
            }
        }

        private void RaiseOnSurveyOpened()
        {
            if (onSurveyOpened != null)
            {
                onSurveyOpened.Invoke();
            }
        }

        private void RaiseOnSurveyClosed()
        {
            if (onSurveyClosed != null)
            {
                onSurveyClosed.Invoke();
            }
        }

        private void RaiseOnUserNotEligibleToStartSurvey()
        {
            if (onUserNotEligibleToStartSurvey != null)
            {
                onUserNotEligibleToStartSurvey.Invoke();
            }
        }

        void Awake()
        {
            Instance = this;
            // Runs in Awake so the name is registered before Start calls InitializePollfish.
            Pollfish.SetEventObjectPollfish(gameObject.name);
        }

        void Start()
        {
            InitializePollfish();
        }

        public void OnEnable()
        {
            // OnDisable detaches the same list of handlers, so a disabled manager neither receives
            // plugin events nor raises the static ones.
            Pollfish.surveyCompletedEvent += surveyCompleted;
            Pollfish.surveyOpenedEvent += surveyOpened;
            Pollfish.surveyClosedEvent += surveyClosed;
            Pollfish.surveyReceivedEvent += surveyReceived;
            Pollfish.surveyNotAvailableEvent += surveyNotAvailable;
            Pollfish.userNotEligibleEvent += userNotEligible;
            Pollfish.userRejectedSurveyEvent += userRejectedSurvey;
        }

        public void OnDisable()
        {
            Pollfish.surveyCompletedEvent -= surveyCompleted;
            Pollfish.surveyOpenedEvent -= surveyOpened;
            Pollfish.surveyClosedEvent -= surveyClosed;
            Pollfish.surveyReceivedEvent -= surveyReceived;
            Pollfish.surveyNotAvailableEvent -= surveyNotAvailable;
            Pollfish.userNotEligibleEvent -= userNotEligible;
            Pollfish.userRejectedSurveyEvent -= userRejectedSurvey;
        }

        public void InitializePollfish()
        {
            // The following snippet initializes Pollfish.
            const string pollFishApiKey = "YOUR_POLLFISH_API_KEY";
            // Resetting all three flags means they reflect only events received after the latest
            // initialization.
            isSurveyAvalable = false;
            isSurveyComplate = false;
            isSurveyRejected = false;
            Pollfish.PollfishInitFunction(0, 10, pollFishApiKey, isDebugMode, true);
            // Hidden right after initialization so the survey appears only through ShowSurvey.
            Pollfish.HidePollfish();
        }

        /// <summary>
        /// When the flag is false, this re-initializes, which leaves the flag false. The method
        /// therefore returns false, and a true result depends on a later surveyReceived.
        /// </summary>
        public bool IsSurveyAvailable()
        {
            if (!isSurveyAvalable)
            {
                InitializePollfish();
            }

            return isSurveyAvalable;
        }

        public void ShowSurvey()
        {
            // A completed survey blocks showing even if the plugin reports one present. Either
            // failing condition triggers a fresh initialization instead.
            if (!isSurveyComplate && Pollfish.IsPollfishPresent())
                // Always check that Poolfish is preset before calling a function
            {
                Pollfish.ShowPollfish();
                // Show Pollfish
            }
            else
            {
                Debug.Log("No Survey Available");
                InitializePollfish();
            }
        }


        // Event Listeners that you can use to catch the events
        public void surveyCompleted(string playfulSurveyAndSurveyPrice)
        {
            // The static event is raised before the payload is parsed, so listeners run even when
            // the string has fewer than two parts.
            RaiseOnSurveyCompleted();
            // The payload is split on commas; for example, "Quiz,120" gives "Quiz" and "120". With
            // fewer than two parts, the flags are left as they were.
            string[] parsedStrings = playfulSurveyAndSurveyPrice.Split(',');


            // title and price can be accessed through the parsedStrings[0], parsedStrings[1] array

            if (parsedStrings.Length >= 2)
            {
                Debug.Log("PollfishEventListener: Survey was completed" + " - Playful Survey: " + parsedStrings[0] +
                          " with survey Price: " + parsedStrings[1]);
                isSurveyComplate = true;
                isSurveyAvalable = false;
                isSurveyRejected = false;
            }

            // Re-initialization resets all three flags, so the isSurveyComplate value set above
            // does not stay true after this method returns.
            InitializePollfish();
        }

        public void surveyReceived(string playfulSurveyAndSurveyPrice)
        {
            RaiseOnSurveyAvailable();
            string[] parsedStrings = playfulSurveyAndSurveyPrice.Split(',');

            if (parsedStrings.Length >= 2)
            {
                Debug.Log("PollfishEventListener: Survey was received" + " - Playful Survey: " + parsedStrings[0] +
                          " with survey Price: " + parsedStrings[1]);
                // ShowSurvey checks isSurveyComplate and the plugin, not this flag. Only
                // IsSurveyAvailable reads it.
                isSurveyAvalable = true;
                isSurveyComplate = false;
                isSurveyRejected = false;
            }
        }

        public void surveyOpened()
        {
            RaiseOnSurveyOpened();
            Debug.Log("PollfishEventListener: Survey was opened");
        }

        public void surveyClosed()
        {
            RaiseOnSurveyClosed();
            Debug.Log("PollfishEventListener: Survey was closed");
        }

        public void surveyNotAvailable()
        {
            RaiseOnSurveyNotAvailable();
            Debug.Log("PollfishEventListener: Survey not available");
            isSurveyAvalable = false;
            isSurveyComplate = false;
            isSurveyRejected = false;
        }

        public void userNotEligible()
        {
            RaiseOnUserNotEligibleToStartSurvey();
            Debug.Log("PollfishEventListener: User not eligible");
            isSurveyAvalable = false;
            isSurveyComplate = false;
            isSurveyRejected = false;
        }

        /// <summary>
        /// The only handler that sets isSurveyRejected.
        /// </summary>
        public void userRejectedSurvey()
        {
            RaiseOnSurveyRejected();
            Debug.Log("PollfishEventListener: User rejected survey");
            isSurveyAvalable = false;
            isSurveyComplate = false;
            isSurveyRejected = true;
        }
    }
}

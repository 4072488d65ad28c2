using UnityEngine;
using UnityEngine.UI;

namespace DailyChallenges
{
	/// <summary>
	/// Used to pass values between challenges and the game for values such as player level, speed, energy etc.
	/// </summary>
    public abstract class ChallengeCustomValue : MonoBehaviour
    {
        /// <summary>
        /// Registration happens in Start, so a component that is inactive when the scene loads
        /// stays unregistered until RegisterToManager is called by hand.
        /// </summary>
        private void Start()
        {
	        RegisterToManager();
        }

        /// <summary>
        /// Manually register this custom challenge. (Use in the event that the script is disabled and then
        /// re-enabled, script must be active to register by default.
        /// </summary>
        public void RegisterToManager()
        {
	        // Keyed by the concrete type name, so only one instance of each subclass can be
	        // registered; a second Add with the same name throws.
	        DailyChallengeManager.RegisterChallenge(this);
        }

        private void OnDestroy()
        {
            // Must be released on destroy, otherwise the manager keeps reading a destroyed object
            // for unlock conditions and variable goals.
            DailyChallengeManager.ReleaseChallenge(this);
        }

        public abstract float GetValue();
    }
}

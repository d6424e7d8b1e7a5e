/*
 * Exposes three parameterless public methods for UI events, alongside two input fields and a score
 * manager reference; the methods have empty bodies, so calling them has no effect.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Welrinor.Dalmelix
{
    public class DalmelixScoreTest : MonoBehaviour {

        public InputField levelText;
        public InputField scoreText;

        private DalmelixScoreManager dalmelixScoreManager;

        public void SubmitScore()
        {
        }

        public void LoadScore()
        {
        }

        public void LoadFriendScore()
        {
        }
    }
}

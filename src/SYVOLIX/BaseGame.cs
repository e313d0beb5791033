/*
 * Base for game behaviours that keep a copy of GameManager's state, refreshed on every
 * OnStateChanged while enabled; overrides should call base to keep the subscription.
 */
using UnityEngine;

namespace SYVOLIX
{
    public class BaseGame : MonoBehaviour
    {
        protected GameState gameState;

        protected virtual void OnEnable()
        {
            GameManager.OnStateChanged += UpdateState;
        }

        protected virtual void OnDisable()
        {
            GameManager.OnStateChanged -= UpdateState;
        }

        protected virtual void UpdateState()
        {
            gameState = GameManager.instance.GameState;
        }
    }
}

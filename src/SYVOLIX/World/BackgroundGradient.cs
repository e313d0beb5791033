/*
 * Cycles the sprite's color through the configured gradients for as long as a game is Playing. The
 * start event queues a two-second gradient tween followed by a two-second fade to the next
 * gradient's first color key, each step in a new sequence, since a sequence that has started or
 * been killed takes no more parts. Its completion queues the next step, and the end event kills
 * the sequence.
 */
using UnityEngine;
using DG.Tweening;

namespace SYVOLIX.World
{
    public class BackgroundGradient : BaseGame
    {
        #region Unity Editor Field
        [SerializeField]
        private Gradient[] gradients;
        #endregion

        #region Members
        private SpriteRenderer sprite;
        private Sequence seq;    
        private int count;
        #endregion
        
        #region Unity Hook
        private void Awake()
        {
            DOTween.Init ();
            sprite = GetComponent<SpriteRenderer> ();
            seq = DOTween.Sequence ();
        }
        #endregion

        #region Custom Events
		protected override void OnEnable ()
		{
			base.OnEnable ();
            GameManager.OnGameStarted += DoGradient;
			GameManager.OnGameEnded += KillSequence;
		}

		protected override void OnDisable ()
		{
			base.OnDisable ();
			GameManager.OnGameStarted -= DoGradient;
            GameManager.OnGameEnded -= KillSequence;
        }
		#endregion

        #region Custom Methods
        private void DoGradient()
        {
            // This check also stops the repeating chain once play ends.
            if (gameState != GameState.Playing) {
                return;
            }
            // Each step reads gradients[count] and gradients[count+1], so count wraps after
            // Length-2. With 3 gradients it runs 0, 1, then back to 0.
            if (count > gradients.Length - 2) {
                count = 0;
            }
            seq.Kill ();
            seq = DOTween.Sequence ();
            seq.Append (sprite.DOGradientColor (gradients [count++], 2).Append (sprite.DOColor (gradients [count].colorKeys [0].color, 2))
            .OnComplete (
                delegate {
                    DoGradient ();
                }
            ));
        }

        private void KillSequence ()
        {
            seq.Kill ();
        }
        #endregion
    }
}

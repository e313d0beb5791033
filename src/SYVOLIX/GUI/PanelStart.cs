using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace SYVOLIX.GUI
{
    /// <summary>
    /// Start screen that cycles circle and arrow colors through the gradients until the game
    /// starts.
    /// </summary>
    public class PanelStart : BaseGame
    {
        private int circleCount = 0;
        private int arrowCount = 0;
        private Image circle;
        private Image arrow;

        [SerializeField]
        private Gradient[] gradients;

        [SerializeField]
        private RectTransform circleRect;
        [SerializeField]
        private RectTransform arrowRect;

        private Sequence circleSeq;
        private Sequence arrowSeq;
        private Sequence arrowAnimSeq;

        void Awake()
        {
            DOTween.Init();

            circle = circleRect.GetComponent<Image>();
            arrow = arrowRect.GetComponent<Image>();

            circleSeq = DOTween.Sequence();
            arrowSeq = DOTween.Sequence();
            arrowAnimSeq = DOTween.Sequence();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // The page is hidden during a round and shown again by InitGame, so the handlers stay
            // while it is hidden; removing them first keeps one of each across enables.
            GameManager.InitGame -= DOCircleGradient;
            GameManager.InitGame -= DOArrowGradient;
            GameManager.OnGameStarted -= KillSequence;
            GameManager.InitGame += DOCircleGradient;
            GameManager.InitGame += DOArrowGradient;
            GameManager.OnGameStarted += KillSequence;
        }

        private void OnDestroy()
        {
            GameManager.InitGame -= DOCircleGradient;
            GameManager.InitGame -= DOArrowGradient;
            GameManager.OnGameStarted -= KillSequence;
        }

        private void DOCircleGradient()
        {
            // Wraps while counter+1 is still a valid index, because the next gradient's first key
            // is the target color. For example, with 3 gradients the counter runs 0,1,0,1. At
            // least 2 gradients are needed.
            if(circleCount > gradients.Length - 2)
            {
                circleCount = 0;
            }
            // One step lasts 30 s: 15 s across the gradient, then 15 s to the start of the next
            // gradient. Completion starts the next step in a new sequence, since a sequence that
            // has started or been killed takes no more parts.
            circleSeq.Kill();
            circleSeq = DOTween.Sequence();
            circleSeq.Append(circle.DOGradientColor(gradients[circleCount++], 15f).Append(circle.DOColor(gradients[circleCount].colorKeys[0].color,15f))
                .OnComplete( () =>
                {
                    DOCircleGradient();
                })
            );
        }

        private void DOArrowGradient()
        {
            if (arrowCount > gradients.Length - 2)
            {
                arrowCount = 0;
            }
            arrowSeq.Kill();
            arrowSeq = DOTween.Sequence();
            arrowSeq.Append(arrow.DOGradientColor(gradients[arrowCount++], 15f).Append(arrow.DOColor(gradients[arrowCount].colorKeys[0].color, 15f))
                .OnComplete(() =>
                {
                    DOArrowGradient();
                })
            );
        }

        private void KillSequence()
        {
            circleSeq.Kill(false);
            arrowSeq.Kill(false);
            arrowAnimSeq.Kill(false);
        }
    }
}

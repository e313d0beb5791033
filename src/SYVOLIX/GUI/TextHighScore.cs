/*
 * Shows a score on a Text, padded with zeros to at least three digits. After StatusManager's auth
 * it shows the stored high score, and whenever GameManager raises UpdateHighScoreText it shows
 * GameManager's current score instead.
 */
using UnityEngine;
using UnityEngine.UI;
using SYVOLIX.GUI;

namespace SYVOLIX.GUI
{
    public class TextHighScore : MonoBehaviour
    {
        private Text scoreText;
        private int score;

        private void Start()
        {
            scoreText = GetComponent<Text>();
            // Subscribed in Start and not removed in this class, so both handlers stay for the
            // object's lifetime.
            StatusManager.OnAuthDone += InitHighScore;
            GameManager.UpdateHighScoreText += UpdateHighScore;
        }
        
        private void InitHighScore()
        {
            score = StatusManager.instance.HighScore;
            // Padding by range: 7 becomes "007", 42 becomes "042", and 123 or more is shown as is.
            if (score < 10)
            {
                scoreText.text = $"00{score}";
            }
            else if (score >= 10 && score < 100)
            {
                scoreText.text = $"0{score}";
            }
            else
            {
                scoreText.text = $"{score}";
            }
        }

        private void UpdateHighScore()
        {
            score = GameManager.instance.Score;
            if (score < 10)
            {
                scoreText.text = $"00{score}";
            }
            else if (score >= 10 && score < 100)
            {
                scoreText.text = $"0{score}";
            }
            else
            {
                scoreText.text = $"{score}";
            }
        }
    }
}

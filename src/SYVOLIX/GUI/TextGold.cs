/*
 * Keeps a Text showing StatusManager's gold balance. It listens to GoldBalanceUpdated only while
 * enabled and redraws once on each enable, so changes made while hidden still show.
 */
using UnityEngine;
using UnityEngine.UI;
using SYVOLIX.GUI;

namespace SYVOLIX.GUI
{
    public class TextGold : MonoBehaviour
    {
        private Text goldText;

        private void Awake()
        {
            goldText = GetComponent<Text>();
        }

        private void OnEnable()
        {
            StatusManager.GoldBalanceUpdated += UpdateGoldBalance;
            UpdateGoldBalance();
        }

        private void OnDisable()
        {
            StatusManager.GoldBalanceUpdated -= UpdateGoldBalance;
        }

        private void UpdateGoldBalance()
        {
            goldText.text = StatusManager.instance.GoldBalance.ToString();
        }
    }
}

using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace SYVOLIX.GUI
{
    /// <summary>
    /// 유저가 직접 열 수 있는 상점 패널에 대한 클래스 입니다.
    /// </summary>
    public class OpenablePanel : MonoBehaviour
    {
        private RectTransform rect;

        private void Awake()
        {
            rect = GetComponent<RectTransform>();
            // Starts hidden; OnEnable runs before this returns, so the layout reset also happens
            // once at startup.
            gameObject.SetActive(false);
        }

        private void OnEnable()
        {
            rect.anchoredPosition = Vector3.zero;
            // Recentres the panel and draws it above its siblings every time it is opened.
            transform.SetAsLastSibling();
        }
    }
}

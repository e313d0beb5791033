/*
 * Drives the avatar selection panel. On each enable it waits for StatusManager, then sets every
 * element in the purchase, video and achievement groups to owned or locked. It greys out unowned
 * video avatars while a stored cooldown time still lies ahead, and frames the avatar saved under
 * "BODY". Taps reach ChangeAvatar, which selects an owned avatar, unlocks a purchase when gold
 * suffices, or requests a rewarded video that WaitUntilAdFinished completes. Results leave through
 * static events carrying the avatar index, while prevSelectedElement tracks which frame to clear
 * next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using SYVOLIX.Player;

namespace SYVOLIX.GUI
{
    public class PanelCustom : MonoBehaviour
    {
        /// <summary>
        /// Handlers receive an avatar index, the same value used as key in avatarDict and
        /// posessionStatus.
        /// </summary>
        public delegate void CustomEvent(int index);
        /// <summary>
        /// Raised when a selection is applied: from ChangeAvatar for an owned avatar, and after a
        /// video unlock.
        /// </summary>
        public static event CustomEvent AvatarChanged;
        /// <summary>
        /// Raised after a successful purchase check or a completed video unlock, just before the
        /// element is shown as owned.
        /// </summary>
        public static event CustomEvent AvatarUnlocked;

        /// <summary>
        /// Parent objects of the three groups; their child CustomElements, in hierarchy order,
        /// become pElems, vElems and aElems.
        /// </summary>
        [SerializeField]
        private GameObject purchasables;
        [SerializeField]
        private GameObject videos;
        [SerializeField]
        private GameObject achvs;

        // calling in AvatarContainer
        private List<int> indices;
        /// <summary>
        /// Keyed by avatar index. Each entry's Type picks the element group, and its Index is the
        /// key into posessionStatus. On first init it is replaced by AvatarContainer's dictionary.
        /// </summary>
        private Dictionary<int, AvatarData> avatarDict = new Dictionary<int, AvatarData>();
        // calling in StatusManager
        private Dictionary<int, bool> posessionStatus = new Dictionary<int, bool>();

        /// <summary>
        /// Every CustomElement under the panel, including all three groups; it is only used to find
        /// the element matching the saved selection.
        /// </summary>
        private List<CustomElement> totalElems;
        private List<CustomElement> pElems;
        private List<CustomElement> vElems;
        private List<CustomElement> aElems;

        /// <summary>
        /// Element whose SelectedFrame is on; EnableSelectedFrame turns that frame off before
        /// framing the next one.
        /// </summary>
        private CustomElement prevSelectedElement;

        /// <summary>
        /// Set after a rewarded video is requested and cleared when WaitUntilAdFinished ends. It is
        /// part of that coroutine's wait condition.
        /// </summary>
        private bool videoAvatarRequested = false;

        /// <summary>
        /// Element lists and AvatarContainer data are gathered once, while possession and lock
        /// states are reapplied on every enable.
        /// </summary>
        private bool initialized = false;

        /// <summary>
        /// Grey tint for unowned video avatars that cannot be watched now; stdColor restores the
        /// normal tint.
        /// </summary>
        private Color32 disabled = new Color32(100, 100, 100, 255);
        private Color32 stdColor = new Color32(255, 255, 255, 255);

        /// <summary>
        /// Raised before AvatarUnlocked once GoldBalance is at least RequiredValue; this class only
        /// compares the balance and never changes it.
        /// </summary>
        public static event CustomEvent AvatarPurchased;

        private void Awake()
        {
            // Subscribed in Awake rather than OnEnable, so the panel also reacts to video plays
            // while it is inactive; removed when the panel is destroyed.
            AdManager.AfterVidAvtPlayed += CheckVideoCount;
        }

        private void OnDestroy()
        {
            AdManager.AfterVidAvtPlayed -= CheckVideoCount;
        }

        void OnEnable()
        {
            // Runs as a coroutine because StatusManager may not be ready yet when the panel is
            // enabled.
            StartCoroutine(InitElements());
        }

        IEnumerator InitElements()
        {
            yield return new WaitUntil(() => StatusManager.instance.Initialized);

            if(initialized == false)
            {
                indices = AvatarContainer.instance.Indices;
                avatarDict = AvatarContainer.instance.AvatarDict;

                totalElems = (GetComponentsInChildren<CustomElement>()).ToList();
                pElems = (purchasables.GetComponentsInChildren<CustomElement>()).ToList();
                vElems = (videos.GetComponentsInChildren<CustomElement>()).ToList();
                aElems = (achvs.GetComponentsInChildren<CustomElement>()).ToList();

                initialized = true;
            }
            // Reread on every enable, so avatars unlocked since the last opening show as owned.
            posessionStatus = StatusManager.instance.PosessionStatus;

            // Each group has its own cursor, so the n-th avatar of a type in indices maps to the
            // n-th element of that group. The order of indices must therefore match the child
            // order. Example: the types Purchase, Video, Purchase give pElems[0], vElems[0],
            // pElems[1].
            int pElemCount = 0;
            int vElemCount = 0;
            int aElemCount = 0;
            for (int i=0; i<indices.Count; i++)
            {
                // Possession is looked up by the entry's own Index, not by the key taken from
                // indices.
                int realIndex = avatarDict[indices[i]].Index;

                // posess
                if(posessionStatus[realIndex] == true)
                {
                    switch(avatarDict[indices[i]].Type)
                    {
                        case AcqType.Purchase:
                            pElems[pElemCount].ImageComponent.enabled = true;
                            pElems[pElemCount].LockedMask.enabled = false;
                            pElems[pElemCount].PricePanel.SetActive(false);
                            pElems[pElemCount].GetComponent<Button>().interactable = true;
                            pElemCount++;
                            break;
                        case AcqType.Video:
                            vElems[vElemCount].ImageComponent.enabled = true;
                            vElems[vElemCount].LockedMask.enabled = false;
                            vElems[vElemCount].PricePanel.SetActive(false);
                            vElems[vElemCount].GetComponent<Button>().interactable = true;
                            vElemCount++;
                            break;
                        case AcqType.Achievement:
                            aElems[aElemCount].ImageComponent.enabled = true;
                            aElems[aElemCount].LockedMask.enabled = false;
                            aElems[aElemCount].PricePanel.SetActive(false);
                            aElems[aElemCount].GetComponent<Button>().interactable = true;
                            aElemCount++;
                            break;
                    }
                }
                // not posess
                else
                {
                    switch (avatarDict[indices[i]].Type)
                    {
                        case AcqType.Purchase:
                            pElems[pElemCount].ImageComponent.enabled = false;
                            pElems[pElemCount].LockedMask.enabled = true;
                            pElems[pElemCount].PricePanel.SetActive(true);
                            // The button's transition tint now acts on the visible lock mask
                            // instead of the hidden avatar image.
                            pElems[pElemCount].GetComponent<Button>().targetGraphic = pElems[pElemCount].LockedMask;

                            pElemCount++;
                            break;
                        case AcqType.Video:
                            vElems[vElemCount].ImageComponent.enabled = false;
                            vElems[vElemCount].LockedMask.enabled = true;
                            // Undoes any grey-out from an earlier cooldown or used-up count; the
                            // time check below may apply it again.
                            vElems[vElemCount].LockedMask.color = stdColor;
                            vElems[vElemCount].GetComponent<Button>().interactable = true;
                            vElems[vElemCount].GetComponent<Button>().enabled = true;
                            vElems[vElemCount].PricePanel.SetActive(true);
                            vElems[vElemCount].GetComponent<Button>().targetGraphic = vElems[vElemCount].LockedMask;

                            vElemCount++;
                            break;
                        case AcqType.Achievement:
                            aElems[aElemCount].ImageComponent.enabled = false;
                            aElems[aElemCount].LockedMask.enabled = true;
                            aElems[aElemCount].PricePanel.SetActive(true);
                            aElems[aElemCount].GetComponent<Button>().targetGraphic = aElems[aElemCount].LockedMask;

                            aElemCount++;
                            break;
                    }
                }
            }

            // check time limit for the appearance of video items
            if(PlayerPrefs.HasKey(CommonKey.VidAvtRemainingTime))
            {
                // The preference holds a DateTime in ToBinary form as a decimal string. Once that
                // moment has passed the cooldown is reset; otherwise unowned video avatars are
                // greyed and their buttons switched off.
                long remainingTime = Convert.ToInt64((PlayerPrefs.GetString(CommonKey.VidAvtRemainingTime)));
                if(DateTime.Now >= DateTime.FromBinary(remainingTime))
                {
                    AdManager.instance.ResetVidAvtRemaining();
                }
                else
                {
                    for (int i=0; i<vElems.Count; i++)
                    {
                        // Here vElems[i].Index serves as the possession key, so element indices
                        // and avatar indices must agree.
                        if(posessionStatus[vElems[i].Index] == false)
                        {
                            vElems[i].LockedMask.color = disabled;
                            vElems[i].GetComponent<Button>().interactable = false;
                            vElems[i].GetComponent<Button>().enabled = false;

                        }
                    }
                }
            }

            // mark the currently selected avatar
            int curIdx = PlayerPrefs.GetInt("BODY");
            // Only the first match is framed and remembered; with no match, prevSelectedElement
            // keeps its earlier value.
            for(int i=0; i<totalElems.Count; i++)
            {
                if (totalElems[i].Index == curIdx)
                {
                    totalElems[i].SelectedFrame.enabled = true;
                    prevSelectedElement = totalElems[i];
                    break;
                }
            }
        }

        /// <summary>
        /// Takes an avatar key. An owned avatar raises AvatarChanged and moves the frame. A locked
        /// purchase needs enough gold, otherwise nothing happens. A locked video starts an ad, and
        /// a locked achievement has no effect.
        /// </summary>
        public void ChangeAvatar(int index)
        {
            bool posessed = posessionStatus[index];

            if (posessed)
            {
                AvatarChanged(index);

                EnableSelectedFrame(avatarDict[index].Type, index);
            }
            else
            {
                switch (avatarDict[index].Type)
                {
                    case AcqType.Purchase:
                        if (StatusManager.instance.GoldBalance >= avatarDict[index].RequiredValue)
                        {
                            // Purchased is raised first, then Unlocked; after that the element is
                            // shown as owned and framed.
                            AvatarPurchased(index);
                            AvatarUnlocked(index);
                            RemoveLockedMask(AcqType.Purchase, index);
                            EnableSelectedFrame(AcqType.Purchase, index);
                        }
                        break;
                    case AcqType.Video:
                        // The coroutine receives the entry's Index, which it matches against the
                        // video element indices.
                        int avatarIndex = avatarDict[index].Index;

                        // The waiter starts before the ad is shown, and videoAvatarRequested is
                        // part of its condition. It resumes only once the request has been flagged
                        // and the ad reports finished.
                        StartCoroutine(WaitUntilAdFinished(avatarIndex));
                        AdManager.instance.ShowRewardedVideo(this, null);
                        videoAvatarRequested = true;
                        
                        break;
                    case AcqType.Achievement:
                        break;
                }
            }
        }

        IEnumerator WaitUntilAdFinished(int videoAvatarIndex)
        {
            yield return new WaitUntil(() => AdManager.instance.IsAdFinished && videoAvatarRequested);

            // handling remainingCount
            AdManager.instance.VidAvtPlayDone();

            for(int i=0; i<vElems.Count; i++)
            {
                if(vElems[i].Index == videoAvatarIndex)
                {
                    StatusManager.instance.WatchedVideoAvatar(vElems[i].Index);
                    // A stored value of 0 for this avatar unlocks and selects it. Both branches
                    // write that value to the price text; for example, a value of 2 shows "2" and
                    // the avatar stays locked.
                    if (StatusManager.instance.VideoAvatarDict[vElems[i].Index] == 0)
                    {
                        AvatarChanged(vElems[i].Index);
                        AvatarUnlocked(vElems[i].Index);
                        RemoveLockedMask(AcqType.Video, vElems[i].Index);
                        EnableSelectedFrame(AcqType.Video, vElems[i].Index);

                        vElems[i].PriceText.text = StatusManager.instance.VideoAvatarDict[vElems[i].Index].ToString();
                    }
                    else
                    {
                        vElems[i].PriceText.text = StatusManager.instance.VideoAvatarDict[vElems[i].Index].ToString();
                    }
                    break;
                }
            }

            // Cleared so that a later ad finish cannot satisfy a waiter without a new request.
            videoAvatarRequested = false;
        }

        /// <summary>
        /// Runs after each video-avatar play, even while the panel is inactive. When the count is
        /// zero or below, every unowned video element is greyed and disabled, as in the cooldown
        /// branch of InitElements.
        /// </summary>
        private void CheckVideoCount()
        {
            if (AdManager.instance.VidAvtCount <= 0)
            {
                for(int i=0; i<vElems.Count; i++)
                {
                    if (posessionStatus[vElems[i].Index] == false)
                    {
                        vElems[i].LockedMask.color = disabled;
                        vElems[i].GetComponent<Button>().interactable = false;
                        vElems[i].GetComponent<Button>().enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// There is no break, so every element in the group with a matching Index is shown as
        /// owned.
        /// </summary>
        private void RemoveLockedMask(AcqType type, int index)
        {
            switch (type)
            {
                case AcqType.Purchase:
                    for(int i=0; i<pElems.Count; i++)
                    {
                        if(pElems[i].Index == index)
                        {
                            pElems[i].ImageComponent.enabled = true;
                            pElems[i].LockedMask.enabled = false;
                            pElems[i].PricePanel.SetActive(false);
                            pElems[i].GetComponent<Button>().interactable = true;
                        }
                    }
                    break;
                case AcqType.Video:
                    for(int i=0; i<vElems.Count; i++)
                    {
                        if(vElems[i].Index == index)
                        {
                            vElems[i].ImageComponent.enabled = true;
                            vElems[i].LockedMask.enabled = false;
                            vElems[i].PricePanel.SetActive(false);
                            vElems[i].GetComponent<Button>().interactable = true;
                        }
                    }
                    break;
                case AcqType.Achievement:
                    for(int i=0; i<aElems.Count; i++)
                    {
                        if(aElems[i].Index == index)
                        {
                            aElems[i].ImageComponent.enabled = true;
                            aElems[i].LockedMask.enabled = false;
                            aElems[i].PricePanel.SetActive(false);
                            aElems[i].GetComponent<Button>().interactable = true;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Stops at the first match; if nothing matches, the current frame stays where it is.
        /// </summary>
        private void EnableSelectedFrame(AcqType type, int index)
        {
            switch(type)
            {
                case AcqType.Purchase:
                    for (int i = 0; i < pElems.Count; i++)
                    {
                        if (pElems[i].Index == index)
                        {
                            prevSelectedElement.SelectedFrame.enabled = false;
                            pElems[i].SelectedFrame.enabled = true;
                            prevSelectedElement = pElems[i];
                            break;
                        }
                    }
                    break;
                case AcqType.Video:
                    for (int i = 0; i < vElems.Count; i++)
                    {
                        if (vElems[i].Index == index)
                        {
                            prevSelectedElement.SelectedFrame.enabled = false;
                            vElems[i].SelectedFrame.enabled = true;
                            prevSelectedElement = vElems[i];
                            break;
                        }
                    }
                    break;
                case AcqType.Achievement:
                    for (int i = 0; i < aElems.Count; i++)
                    {
                        if (aElems[i].Index == index)
                        {
                            prevSelectedElement.SelectedFrame.enabled = false;
                            aElems[i].SelectedFrame.enabled = true;
                            prevSelectedElement = aElems[i];
                            break;
                        }
                    }
                    break;
            }
        }
    }
}

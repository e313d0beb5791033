/*
 * Plays one-shot sound effects and a background loop, both gated on AudioSettings.Volume. On
 * InitGame a random loop is picked, on game start it plays from normal pitch, and on game end its
 * pitch slides down until it stops. SetLoop must run before PlayLoop or PitchDownLoop, because
 * both use playingLoop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SYVOLIX
{
    public class AudioManager : Singleton<AudioManager>
    {
        [SerializeField]
        private AudioSource buttonSFX;
        [SerializeField]
        private AudioSource gameOverSFX;
        [SerializeField]
        private AudioSource alertSFX;
        [SerializeField]
        private AudioSource giftSFX;
        [SerializeField]
        private AudioSource[] playableLoops;

        private AudioSource playingLoop;

        private void OnEnable()
        {
            GameManager.InitGame += SetLoop;
            GameManager.OnGameStarted += PlayLoop;
            GameManager.OnGameEnded += PitchDownLoop;
        }

        public void PlaySFX(SFXType type)
        {
            // Play SFX
            switch (type)
            {
                case SFXType.BUTTON:
                    if (buttonSFX == null)
                        return;
                    // Each effect plays only when unmuted, and a missing AudioSource is skipped.
                    if (AudioSettings.Volume == Volume.Unmute)
                        buttonSFX.Play();
                    break;
                case SFXType.GIFT:
                    if (giftSFX == null)
                        return;
                    if (AudioSettings.Volume == Volume.Unmute)
                        giftSFX.Play();
                    break;
                case SFXType.ALERT:
                    if (alertSFX == null)
                        return;
                    if (AudioSettings.Volume == Volume.Unmute)
                        alertSFX.Play();
                    break;
                case SFXType.GAMEOVER:
                    if (gameOverSFX == null)
                        return;
                    if (AudioSettings.Volume == Volume.Unmute)
                        gameOverSFX.Play();
                    break;
            }
        }

        private void SetLoop()
        {
            // pick loop
            playingLoop = playableLoops[Mathf.FloorToInt(Picker.GetRandomItem(playableLoops.Length))];
        }

        private void PlayLoop()
        {
            // loop, mute, play loop
            playingLoop.pitch = 1f;
            playingLoop.loop = true;
            if (AudioSettings.Volume == Volume.Mute)
                playingLoop.mute = true;
            else
                playingLoop.mute = false;
            playingLoop.Play();
        }

        private void PitchDownLoop()
        {
            // pitch down, stop loop
            StartCoroutine(DoPitchDownLoop());
        }

        private IEnumerator DoPitchDownLoop()
        {
            // Pitch falls at about 2 per second of frame time. At 60 fps each step removes about
            // 0.033, so from 1 it takes about 27 steps, roughly half a second, to drop below 0.1
            // and stop.
            while (playingLoop.pitch > 0.1f)
            {
                playingLoop.pitch -= Time.deltaTime * 2f;
                yield return new WaitForSeconds(Time.deltaTime);
            }
            playingLoop.Stop();
        }
    }
}

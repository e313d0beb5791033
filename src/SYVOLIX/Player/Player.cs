/*
 * Controls the player character, a Rigidbody2D that bounces on each upright landing, turns in
 * 90-degree steps on taps and reacts to challenge and gift events. All wiring goes through static
 * events subscribed in OnEnable. GameManager.InitGame resets the round, OnGameStarted hands the
 * body to physics and OnGameEnded starts a delayed death sequence. TouchButton taps rotate the
 * character, and challenge events change its scale, gravity, flicker or turn direction. A landing
 * within 5 degrees of upright, or any landing with isTest set, raises OnCollided, kicks the body
 * up, moves it to a random lane, spins it to a random tilt and raises OnScored. Any other landing
 * ends the game once.
 */
using System.Collections;
using System.Collections.Generic;
using SYVOLIX.GUI;
using SYVOLIX.Interaction;
using DG.Tweening;
using UnityEngine;

namespace SYVOLIX.Player
{
    public class Player : MonoBehaviour
    {
        /// <summary>
        /// When set, a landing at any angle counts as a bounce. ToggleTest flips this at run time.
        /// </summary>
        [SerializeField]
        private bool isTest;
        [SerializeField]
        private GameObject avatar;

        /// <summary>
        /// Opaque white, restored each round and used as the base colour for flicker.
        /// </summary>
        private Color32 avatarOriColor = new Color32(255, 255, 255, 255);
        private SpriteRenderer avatarSprite;
        private Rigidbody2D rigid;
        private CircleCollider2D col;

        [SerializeField]
        private float initYPos = 1f;
        [SerializeField]
        private float initScale = 1f;
        /// <summary>
        /// InitPlayerComps applies the init pair. UpscaleGravity switches to the upscaled pair,
        /// which with the field defaults raises gravity scale from 2.8 to 4.9 and the bounce
        /// impulse from 15 to 21.
        /// </summary>
        [SerializeField]
        private float initGravity = 2.8f;
        [SerializeField]
        private float initUpwardForce = 15f;  
        [SerializeField]
        private float upscaledGravity = 4.9f;
        [SerializeField]
        private float upscaledUpwardForce = 21f;    
        /// <summary>
        /// The impulse actually applied on each bounce; it holds either initUpwardForce or
        /// upscaledUpwardForce.
        /// </summary>
        private float upwardForce = 15f;

        /// <summary>
        /// Lane index from -2 to 2. MoveCharacter places lane n at x = 1.1 * n, so lane -2 sits at
        /// x -2.2.
        /// </summary>
        private int curXPos;
        /// <summary>
        /// When MoveCharacter draws a step, curXPos + multiplier gives the new lane. The
        /// single-lane moves from lanes -1 and 1 leave it unchanged.
        /// </summary>
        private int multiplier;
        private Sequence xMovSeq; 
        /// <summary>
        /// Duration in seconds of each sideways tween, not a speed.
        /// </summary>
        private float xMoveSpeed = 1.35f;
        private bool isXMoving;

        /// <summary>
        /// Awake adds two equal entries. MoveCharacter only checks whether the drawn item, cast to
        /// int, is 0.
        /// </summary>
        private List<float> sidewardProbs = new List<float>();

        /// <summary>
        /// Resting y scale that SpringyCharacter squashes from. Scale challenges change it, and
        /// InitPlayerComps resets it.
        /// </summary>
        private float yScale;
        private float shrinkingSpeed = 0.1f;
        private float returningSpeed = 0.1f;
        private float shrinkingDelta = 0.6f;

        private float targetRotz;
        /// <summary>
        /// The tilts RotateAbsolute can pick. 0 is absent, so each bounce leaves the character
        /// tilted; from 90 with rotationDir 1, one tap gives 90 - 90 = 0.
        /// </summary>
        private float[] zRange = {90f, -90f, 180f};

        [SerializeField]
        private GameObject touchCircle;
        [SerializeField]
        private GameObject giftTouchCircle;
        private float rotationDir = 1f;
        /// <summary>
        /// Duration in seconds of each 90-degree tap turn.
        /// </summary>
        private float rotTurnAround = 0.08f;

        [SerializeField]
        private AudioSource jumpSfx;
        [SerializeField]
        private AudioSource turnSfx;

        /// <summary>
        /// Loop condition for DoFlickering; clearing it ends the loop at its next check.
        /// </summary>
        private bool flickerTurnedOn;
        /// <summary>
        /// Set by the first fatal landing so later collisions in the same round do not end the game
        /// again; InitPlayerComps clears it.
        /// </summary>
        private bool isEnded;                

        [SerializeField]
        private GameObject beam;
        /// <summary>
        /// Grows by 2 with each accepted gift tap; once past 20, the gift is done.
        /// </summary>
        private int giftTouchCount;
        private Vector3 stdVector = new Vector3(1f, 1f, 1f);
        private bool isJittering;

        

        public delegate void PlayerEvent();
        public static event PlayerEvent OnCollided; 
        public static event PlayerEvent OnScored; 
        public static event PlayerEvent GiftTouchDone; 

        public delegate void TouchableEvent(bool value); 
        /// <summary>
        /// Raised false when a landing spin starts or the game ends, and true when a rotation tween
        /// completes.
        /// </summary>
        public static event TouchableEvent Touchable; 

        public void ToggleTest()
        {
            isTest = !isTest;
        }

        private void Awake()
        {
            avatarSprite = avatar.GetComponent<SpriteRenderer>();
            xMovSeq = DOTween.Sequence();
            rigid = GetComponent<Rigidbody2D>();
            // Kinematic bodies ignore gravity and forces, so the character stays put until
            // OnGameStarted makes it Dynamic.
            rigid.bodyType = RigidbodyType2D.Kinematic;
            col = GetComponent<CircleCollider2D>();
            DOTween.Init();
            yScale = initScale;

            // Awake runs once per instance, so the list holds exactly these two entries.
            sidewardProbs.Add(1f);
            sidewardProbs.Add(1f);
        }

        void OnEnable()
        {
            PanelGift.GiftPanelOpened += EnableGiftComps;
            PanelGift.GiftPanelClosed += DisableGiftComps;
            PanelGift.GiftPanelOpened += ResetGiftTouchCount;
            PanelGift.GiftAdFinished += ResetGiftTouchCount;
            // Delegates run in subscription order. A gift tap therefore jitters, rotates, shows
            // the gift circle and plays the sound, while a normal tap skips the jitter and uses
            // the plain touch effects.
            TouchButton.OnTouchedGift += JitterCharacter;
            TouchButton.OnTouchedGift += RotateInteractive;
            TouchButton.OnTouchedGift += GenGiftTouchEffects;
            TouchButton.OnTouchedGift += PlayTouchSfx;
            TouchButton.OnTouched += RotateInteractive;
            TouchButton.OnTouched += GenTouchEffects;
            TouchButton.OnTouched += PlayTouchSfx;
        

            GameManager.InitGame += InitPlayerComps;
            GameManager.OnGameStarted += DynamizeAvatarType;
            GameManager.OnGameEnded += KillCharacter;

            // Challenge events carry an on/off flag and an event name; the handlers here use only
            // the flag.
            GameManager.UpscaleCharacter += UpscaleCharacter;
            GameManager.DownscaleCharacter += DownscaleCharacter;
            GameManager.FlickerCharacter += FlickerCharacter;
            GameManager.UpscaleGravity += UpscaleGravity;
            GameManager.ReverseDirection += ReverseDirection;
        }

        /// <summary>
        /// Mirrors OnEnable one for one; any handler left subscribed would keep a disabled
        /// character reacting to static events.
        /// </summary>
        void OnDisable()
        {
            PanelGift.GiftPanelOpened -= EnableGiftComps;
            PanelGift.GiftPanelClosed -= DisableGiftComps;
            PanelGift.GiftPanelOpened -= ResetGiftTouchCount;
            PanelGift.GiftAdFinished -= ResetGiftTouchCount;
            TouchButton.OnTouchedGift -= JitterCharacter;
            TouchButton.OnTouchedGift -= RotateInteractive;
            TouchButton.OnTouchedGift -= GenGiftTouchEffects;
            TouchButton.OnTouchedGift -= PlayTouchSfx;
            TouchButton.OnTouched -= RotateInteractive;
            TouchButton.OnTouched -= GenTouchEffects;
            TouchButton.OnTouched -= PlayTouchSfx;

            GameManager.InitGame -= InitPlayerComps;
            GameManager.OnGameStarted -= DynamizeAvatarType;
            GameManager.OnGameEnded -= KillCharacter;

            GameManager.UpscaleCharacter -= UpscaleCharacter;
            GameManager.DownscaleCharacter -= DownscaleCharacter;
            GameManager.FlickerCharacter -= FlickerCharacter;
            GameManager.UpscaleGravity -= UpscaleGravity;
            GameManager.ReverseDirection -= ReverseDirection;
        }

        /// <summary>
        /// Restores round-start state: the Animator on, a still kinematic body at (0, initYPos),
        /// initial scale, rotation, force and gravity, lane 0 and the normal turn direction.
        /// </summary>
        void InitPlayerComps()
        {
            isEnded = false;
            // The Animator runs only before play; DynamizeAvatarType switches it off when physics
            // take over.
            GetComponent<Animator>().enabled = true;
            if (avatarSprite != null)
            {
                avatarSprite.color = avatarOriColor;
            }
            
            touchCircle.GetComponent<ParticleSystem>().Stop();
            flickerTurnedOn = false;
            rigid.bodyType = RigidbodyType2D.Kinematic;
            rigid.velocity = Vector2.zero;
            rigid.gravityScale = initGravity;  
            transform.position = new Vector3(0f, initYPos, 0f);
            transform.localScale = new Vector3(initScale, initScale);
            // Upright, so the first landing passes the angle check in OnCollisionEnter2D.
            transform.rotation = Quaternion.Euler(Vector3.zero);
            upwardForce = initUpwardForce;
            yScale = initScale;

            curXPos = 0;
            multiplier = 0;
            isXMoving = false;
            targetRotz = 0f;
            // Clears any ReverseDirection left from the previous round.
            rotationDir = 1f;
        }

        void DynamizeAvatarType()
        {
            GetComponent<Animator>().enabled = false;
            rigid.bodyType = RigidbodyType2D.Dynamic;
            col.enabled = true;
        }

        void OnCollisionEnter2D(Collision2D collision)
        {
            // eulerAngles.z lies in [0, 360), so these tests accept angles within 5 degrees either
            // side of upright, such as 357 or 3 but not 10. The single | evaluates both sides and
            // gives the same result as ||.
            if (transform.rotation.eulerAngles.z >= 355f | transform.rotation.eulerAngles.z <= 5f)
            {
                OnCollided();      
                MoveCharacter();
                RotateAbsolute();
                GenColEffects();
                PlayJumpSfx();
                OnScored();
            }
            else 
            {  
                // In test mode, a tilted landing bounces exactly like an upright one.
                if (isTest)
                {
                    OnCollided();      
                    MoveCharacter();
                    RotateAbsolute();
                    GenColEffects();
                    PlayJumpSfx();
                    OnScored();
                }
                else
                {
                    // Only the first fatal landing ends the game; the body keeps moving under
                    // physics until Stopper runs.
                    if (!isEnded)
                    {
                        isEnded = true;
                        // Blocks taps and stops tweens targeting the transform before GameManager
                        // is told the game ended.
                        Touchable(false);
                        transform.DOKill();
                        GameManager.instance.RaiseOnGameEnded();
                    }
                }                       
            }       
        }

        /// <summary>
        /// Squash and stretch: y scale drops to yScale * 0.6 in 0.1 s, then tweens back to yScale
        /// in 0.1 s. With yScale 2 after an upscale, it dips to 1.2.
        /// </summary>
        void SpringyCharacter()
        {
            transform.DOScaleY(yScale * shrinkingDelta, shrinkingSpeed).OnComplete(
                () => {
                    transform.DOScaleY(yScale, returningSpeed);
                }
            );
        }

        void MoveCharacter()
        {
            // An impulse adds the same change in momentum on every bounce: 15 by default, 21 while
            // gravity is upscaled.
            rigid.AddForce(Vector3.up * upwardForce, ForceMode2D.Impulse);    

            // Only whether this is 0 matters. 0 sends the character left of its lane and anything
            // else sends it right; lanes -2 and 2 ignore it, since only one direction is open
            // there.
            float sideProb = (int)Picker.GetRandomItem(sidewardProbs);
            int[] multipliers;
            
            // The left branch from lane 0 uses this array as set here; every other branch that
            // draws replaces it first.
            if (curXPos == 0)
            {
                multipliers = new int[2] {-2, -1};
            }
            else
            {
                multipliers = new int[3] {-3, -2, -1};
            }


            float xPos;
            if (curXPos == 0)
            {
                if (sideProb == 0)
                {
                    // Picker's result is floored and used as an index, so it must fall in [0,
                    // Length). A draw of -2 here jumps two lanes to x -2.2.
                    multiplier = multipliers[Mathf.FloorToInt(Picker.GetRandomItem(multipliers.Length))];
                    if (multiplier == -2)
                    {
                        xPos = -2.2f;
                        curXPos = -2;
                    }                
                    else if (multiplier == -1)
                    {
                        xPos = -1.1f;
                        curXPos = -1;
                    }
                    else
                    {
                        xPos = 0f;
                    }                      
                }           
                else
                {
                    multipliers = new int[2] {2, 1};
                    multiplier = multipliers[(Mathf.FloorToInt(Picker.GetRandomItem(multipliers.Length)))];
                    if (multiplier == 2)
                    {
                        xPos = 2.2f;
                        curXPos = 2;
                    }                
                    else if (multiplier == 1)
                    {
                        xPos = 1.1f;
                        curXPos = 1;
                    }
                    else
                    {
                        xPos = 0f;
                    }  
                }      
            }
            else if (curXPos == -1)
            {
                // From lane -1 the only lane to the left is -2, so no draw is needed. To the
                // right, steps of 1 to 3 reach lanes 0, 1 or 2.
                if (sideProb == 0)
                {
                    xPos = -2.2f;
                    curXPos = -2;
                }
                else
                {
                    multipliers = new int[3] {1, 2, 3};
                    multiplier = multipliers[Mathf.FloorToInt(Picker.GetRandomItem(multipliers.Length))];
                    if (multiplier == 1)
                    {
                        xPos = 0f;
                        curXPos = 0;
                    }                    
                    else if (multiplier == 2)
                    {
                        xPos = 1.1f;
                        curXPos = 1;
                    }
                    else if (multiplier == 3)
                    {
                        xPos = 2.2f;
                        curXPos = 2;
                    }
                    else
                    {
                        xPos = 0f;
                    }  
                }      
            }
            else if (curXPos == 1)
            {
                // The mirror of lane -1: the left side draws steps of -3 to -1 reaching lanes -2
                // to 0, and the right side goes straight to lane 2.
                if (sideProb == 0)
                {
                    multipliers = new int[3] {-3, -2, -1};
                    multiplier = multipliers[Mathf.FloorToInt(Picker.GetRandomItem(multipliers.Length))];
                    if (multiplier == -3)             
                    {
                        xPos = -2.2f;
                        curXPos = -2;
                    } 
                    else if (multiplier == -2)
                    {
                        xPos = -1.1f;
                        curXPos = -1;
                    }
                    else if (multiplier == -1)
                    {
                        xPos = 0f;
                        curXPos = 0;
                    }
                    else
                    {
                        xPos = 0f;
                    }  
                }   
                else
                {
                    xPos = 2.2f;
                    curXPos = 2;
                }      
                
            }
            else if (curXPos == -2)
            {            
                // At an edge lane only inward moves exist, so sideProb is ignored. For example,
                // from -2 a step of 3 lands on lane 1 at x 1.1.
                multipliers = new int[3] {1, 2, 3};
                multiplier = multipliers[Mathf.FloorToInt(Picker.GetRandomItem(multipliers.Length))];
                if (multiplier == 1)
                {
                    xPos = -1.1f;
                    curXPos = -1;
                }
                else if (multiplier == 2)
                {
                    xPos = 0f;
                    curXPos = 0;
                }
                else if (multiplier == 3)
                {
                    xPos = 1.1f;
                    curXPos = 1;
                }
                else
                {
                    xPos = 0f;
                }     
            }
            else if (curXPos == 2)
            {           
                // The mirrored edge: from lane 2, steps of -1 to -3 reach lanes 1, 0 or -1.
                multipliers = new int[3] {-1, -2, -3};
                multiplier = multipliers[(Mathf.FloorToInt(Picker.GetRandomItem(multipliers.Length)))];
                if (multiplier == -1)
                {
                    xPos = 1.1f;
                    curXPos = 1;
                }
                else if (multiplier == -2)
                {
                    xPos = 0f;
                    curXPos = 0;
                }
                else if (multiplier == -3)
                {
                    xPos = -1.1f;
                    curXPos = -1;
                }
                else
                {
                    xPos = 0f;
                }     
            }
            else
            {
                // A lane index outside -2..2 snaps back to the centre and clears the step.
                xPos = 0f;
                curXPos = 0;
                multiplier = 0;
            }

            if (isXMoving)
            {
                // Kills the running move, then appends to a new sequence, since a sequence that has
                // started or been killed takes no more parts.
                xMovSeq.Kill();
                xMovSeq = DOTween.Sequence();
                // DOTween's Kill does not run OnComplete by default, so isXMoving stays true until
                // the replacement tween finishes.
                xMovSeq.Append(transform.DOLocalMoveX(xPos, xMoveSpeed).SetEase(Ease.OutQuint)).OnComplete(
                    () => {
                        isXMoving = false;
                    }
                );
            }
            else
            {
                // The completion callback clears the flag, so it reports whether a sideways tween
                // is still running.
                isXMoving = true;
                xMovSeq = DOTween.Sequence();
                xMovSeq.Append(transform.DOLocalMoveX(xPos, xMoveSpeed).SetEase(Ease.OutQuint)).OnComplete(
                    () => {
                        isXMoving = false;
                    }
                );
            }            
        }

        /// <summary>
        /// Death is staged with Invoke. One second after OnGameEnded the touch particles stop and
        /// AfterGameEnded is raised, and 3 s after that Stopper runs. Invoke finds these methods by
        /// their name strings, so renaming them breaks the chain.
        /// </summary>
        void KillCharacter()
        {
            Invoke("KillCharacterDirecting", 1f);
        }

        void KillCharacterDirecting()
        {
            touchCircle.GetComponent<ParticleSystem>().Stop();
            GameManager.instance.RaiseAfterGameEnded();
            Invoke("Stopper", 3f);
        }

        void Stopper()
        {
            // Freezes the body only if the state is Exited by then; otherwise it stays under
            // physics.
            if (GameManager.instance.GameState == GameState.Exited)
            {
                rigid.bodyType = RigidbodyType2D.Kinematic;
                rigid.velocity = Vector2.zero;
            }
        }

        void RotateAbsolute()
        {
            // Taps stay blocked for the whole spin. Each path passes through fixed angles before
            // ending on targetRotz, and all three take 0.3 s in total. The index into zRange is
            // Picker's result floored, so it must fall in [0, 3).
            Touchable(false);
            targetRotz = zRange[Mathf.FloorToInt(Picker.GetRandomItem(zRange.Length))];
            Sequence seq = DOTween.Sequence();    
            if (targetRotz == 90f)
            {
                seq.Append(transform.DORotate(new Vector3(0, 0, -90), 0.1f)).Append(transform.DORotate(new Vector3(0, 0, 180), 0.1f)).Append(transform.DORotate(new Vector3(0, 0, 90), 0.1f)).OnComplete(
                    () => {
                        // Re-enables taps only after the last step of the spin.
                        Touchable(true);
                    }
                );
            }
            else if (targetRotz == 180f)
            {
                seq.Append(transform.DORotate(new Vector3(0, 0, -90), 0.15f)).Append(transform.DORotate(new Vector3(0, 0, 180), 0.15f)).OnComplete(
                    () => {
                        Touchable(true);
                    }
                );
            }
            else if (targetRotz == -90f)
            {
                seq.Append(transform.DORotate(new Vector3(0, 0, 90), 0.1f)).Append(transform.DORotate(new Vector3(0, 0, 180), 0.1f)).Append(transform.DORotate(new Vector3(0, 0, -90), 0.1f)).OnComplete(
                    () => {
                        Touchable(true);
                    }
                );
            }          
        }

        void GenColEffects()
        {
            // Each pooled object is positioned before SetActive(true), so it appears at the impact
            // point. The hit goes at the centre, the bar 0.2 below and the pop 0.7 below.
            GameObject hit = EffectsPool.instance.GetColHit();
            hit.transform.position = transform.position;
            hit.SetActive(true);      

            GameObject hitPop = EffectsPool.instance.GetColPop();
            hitPop.transform.position = new Vector3(transform.position.x, transform.position.y - 0.7f);
            hitPop.SetActive(true); 

            GameObject hitBar = EffectsPool.instance.GetColBar();
            hitBar.transform.position = new Vector3(transform.position.x, transform.position.y - 0.2f);
            hitBar.SetActive(true);  
        }

        void PlayJumpSfx()
        {
            if (AudioSettings.Volume == Volume.Unmute)
            {
                jumpSfx.Play();
            }
        }
        


        
        /// <summary>
        /// Challenges
        /// </summary>
        /// <param name="value"></param>
        void ReverseDirection(bool value, string eventName)
        {
            // rotationDir sets the sign in RotateInteractive: with 1 each tap turns by -90
            // degrees, and with -1 by +90.
            if (value)
            {
                rotationDir = -1f;
            }
            else
            {
                rotationDir = 1f;
            }
        }

        void UpscaleCharacter(bool value , string eventName)
        {
            if (value)
            {     
                // yScale tracks the new height so a later squash returns to it. With initScale 1,
                // the scale tweens to 2 over 1 s; false returns both to initScale.
                yScale *= 2f;
                transform.DOScale(initScale * 2f, 1f);
            }
            else
            {
                yScale = initScale;
                transform.DOScale(initScale, 1f);
            }
        }

        void DownscaleCharacter(bool value , string eventName)
        {
            if (value)
            {     
                // The mirror of UpscaleCharacter: with initScale 1, the character shrinks to 0.5
                // over 1 s.
                yScale *= 0.5f;
                transform.DOScale(initScale * 0.5f, 1f);
            }
            else
            {
                yScale = initScale;
                transform.DOScale(initScale, 1f);
            }
        }

        void UpscaleGravity(bool value, string eventName)
        {
            if (value)
            {
                // The bounce force changes at once, but gravity changes only 1.5 s later and only
                // if play is still on; reverting gravity waits 0.5 s.
                Invoke("DelayedUpscaleGravity", 1.5f);
                upwardForce = upscaledUpwardForce;
            }
            else
            {
                Invoke("DelayedRevertGravity", 0.5f);
                upwardForce = initUpwardForce;
            }
        }

        void DelayedRevertGravity()
        {
            // The state check stops a delayed call from altering gravity after the round has
            // ended.
            if (GameManager.instance.GameState == GameState.Playing)
            {
                rigid.gravityScale = initGravity;
            }    
        }

        void DelayedUpscaleGravity()
        {
            if (GameManager.instance.GameState == GameState.Playing)
            {
                rigid.gravityScale = upscaledGravity;
            }      
        }

        void FlickerCharacter(bool value, string eventName)
        {
            Color tpColor = new Color(avatarOriColor.r, avatarOriColor.g, avatarOriColor.b, 0);
            if (value)
            {   
                // DoFlickering loops while this flag is true. Setting it false below ends the loop
                // at its next check, within one second.
                flickerTurnedOn = true;   
                StartCoroutine(DoFlickering(avatarOriColor, tpColor));
            }
            else
            {
                flickerTurnedOn = false;
                StopCoroutine(DoFlickering(avatarOriColor, tpColor));
                avatarSprite.DOColor(avatarOriColor, 0.2f);
            }
        }

        IEnumerator DoFlickering(Color oriColor, Color tpColor)
        {
            // Each pass fades out for 0.5 s, fades back in for 0.5 s on completion, then waits 1
            // s, giving one flicker per second.
            while (flickerTurnedOn)
            {
                avatarSprite.DOColor(tpColor, 0.5f).OnComplete(
                    () => {
                        avatarSprite.DOColor(oriColor, 0.5f);
                    }
                );

                yield return new WaitForSeconds(1);
            }
        }

        void RotateInteractive()
        {            
            // eulerAngles.z is in [0, 360). From 90 with rotationDir 1 the target is 0, and from 0
            // it is -90, the same orientation as 270.
            float targetAngle = transform.rotation.eulerAngles.z - 90 * rotationDir;
            Vector3 endValue = new Vector3(0f, 0f, targetAngle);
            transform.DORotate(endValue, rotTurnAround).OnComplete(
                    () => {
                        // Restores taps after each tap turn; RotateInteractive itself never raises
                        // Touchable(false).
                        Touchable(true);
                    }
                );
        }

        void GenTouchEffects()
        {
            // The first tap activates the circle and plays it. Later taps call Stop, then Play, to
            // restart emission.
            if (!touchCircle.activeInHierarchy)
            {
                touchCircle.SetActive(true);
                touchCircle.GetComponent<ParticleSystem>().Play();
            }
            else
            {
                touchCircle.GetComponent<ParticleSystem>().Stop();
                touchCircle.GetComponent<ParticleSystem>().Play();
            }

            // Each normal tap also places a pooled ripple at the character.
            GameObject trail = EffectsPool.instance.GetTouchRipple();
            trail.transform.position = transform.position;
            trail.SetActive(true);   
        }

        void GenGiftTouchEffects()
        {
            if (!giftTouchCircle.activeInHierarchy)
            {
                giftTouchCircle.SetActive(true);
                giftTouchCircle.GetComponent<ParticleSystem>().Play();
            }
            else
            {
                giftTouchCircle.GetComponent<ParticleSystem>().Stop();
                giftTouchCircle.GetComponent<ParticleSystem>().Play();
            }
        }

        void PlayTouchSfx()
        {
            if (AudioSettings.Volume != Volume.Mute)
            {
                turnSfx.Play();
            }
        }


        /// <summary>
        /// Runs when the gift panel opens and when its ad finishes, so each gift starts at zero
        /// with the avatar at unit scale and no shake running.
        /// </summary>
        void ResetGiftTouchCount()
        {
            giftTouchCount = 0;
            avatar.transform.localScale = stdVector;
            avatar.transform.DOKill();
        }

        void EnableGiftComps()
        {
            // beam also gates giftTouchCircle; with no beam assigned, the circle is left as it is.
            if (beam != null)
            {
                beam.SetActive(true);
                giftTouchCircle.SetActive(true);
            }
            
        }

        void DisableGiftComps()
        {
            if (beam != null)
            {
                beam.SetActive(false);
                giftTouchCircle.SetActive(false);
            }  
        }

        void JitterCharacter()
        {
            // Gift taps count only during play.
            if (GameManager.instance.GameState != GameState.Playing)
            {
                return;
            }   

            if (isJittering)
            {
                return;
            }

            // Each accepted tap adds 2 and shakes harder, with strength 0.5 + count * 0.05, for
            // example 0.6 on the first tap. The eleventh tap takes the count to 22, past 20, and
            // finishes the gift.
            giftTouchCount += 2;
            avatar.transform.DOShakeScale(0.2f, 0.5f + (giftTouchCount * 0.05f), 2, 30f, true).OnComplete (
                () => {
                    isJittering = false;
                }
            );

            if (giftTouchCount > 20)
            {
                AudioManager.instance.PlaySFX(SFXType.GIFT);
                // GiftTouchDone is raised first, then the count, shake and avatar scale are reset
                // for the next gift.
                GiftTouchDone();
                giftTouchCount = 0;
                avatar.transform.DOKill();
                avatar.transform.localScale = stdVector;
            }
        }
    }
}

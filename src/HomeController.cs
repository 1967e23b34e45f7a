/*
 * Runs the home menu scene. Awake loads saved settings and prepares banner and interstitial ads,
 * and Start records each button's resting position and syncs the visuals with those settings.
 * Update then turns each mouse press and release into a button click. Handlers switch the control
 * mode, toggle sound, open the store page, start the game scene, or open a reward layer. In that
 * layer, a completed video ad or newly invited Facebook friends add coins, which are saved through
 * GameParams. While the exit dialog or reward layer is open, only that panel's buttons can be
 * pressed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;
using System.Collections.Generic;
using System;

public class HomeController : MonoBehaviour {
		public GameObject startBt;
		public GameObject rateBt;
		public GameObject tiltBt;
		public GameObject touchBt;
		public GameObject fbBt;
		public GameObject soundBt;
		public GameObject addCoinBt;

		public GameObject arrowLeftBt;
		public GameObject arrowRightBt;

		public GameObject controlFrameObj;

		public GameObject controlModeText;

		public GameObject noticeObj;
		public GameObject noticeText;
		public GameObject noticeBorder;

		public GameObject hand;
		public GameObject startText;
		public GameObject rateText;
		public GameObject totalCoinText;

		public GameObject exitDialog;
		public GameObject yesBt;
		public GameObject noBt;
		public Sprite soundOn;
		public Sprite soundOff;

		/// <summary>
		/// Holds the button picked on mouse-down. A click fires on mouse-up only if the release
		/// raycast hits this same object, and the field is cleared at the end of every release.
		/// </summary>
		GameObject selectedObj;

		/// <summary>
		/// These are the resting local positions captured in Start. Every mouse-up writes all of
		/// them back, which undoes the press offset on whichever button was pressed.
		/// </summary>
		Vector3 startPos;
		Vector3 ratePos;
		Vector3 tiltPos;
		Vector3 touchPos;
		Vector3 fbPos;
		Vector3 soundPos;
		Vector3 addCoinPos;
		Vector3 yesPos;
		Vector3 noPos;
		Vector3 arrowLeftPos;
		Vector3 arrowRightPos;
			
		/// <summary>
		/// Taken from this GameObject in Start and passed to GameParams.PlaySound by every click
		/// handler.
		/// </summary>
		AudioSource btClick;

		#region Facebook Variables
		/// <summary>
		/// Holds the raw text of the latest Facebook login response. The share login path stores an
		/// error message here instead when the result carries an error.
		/// </summary>
		protected string lastResponse = string.Empty;

		/// <summary>
		/// Passed to FB.Feed as its properties argument only when IncludeFeedProperties is true;
		/// otherwise the feed call gets null.
		/// </summary>
		Dictionary<string, string[]> FeedProperties = new Dictionary<string, string[]>();
		#endregion

		//VideoAds
		[SerializeField] private bool enableTestMode;
		/// <summary>
		/// InitVideoAds reads only this ID, on every platform. If it is null or empty, an error is
		/// logged and Unity Ads is not initialized.
		/// </summary>
		[SerializeField] private string androidGameId = "YOUR_UNITY_ADS_GAME_ID";
		[SerializeField] private string iosGameId = "not yet";
		public bool IncludeFeedProperties;

		public GameObject rewardLayer;
		public GameObject rewardVideoBt;
		public GameObject rewardFbInviteBt;
		public GameObject rewardCloseBt;
		public GameObject rewardVideoIcon;
		public GameObject rewardCoinLayer;
		public GameObject rewardWaitingText;

		/// <summary>
		/// These are the resting positions of the reward buttons, restored on every mouse-up just
		/// like the main buttons.
		/// </summary>
		Vector3 rewardVideoPos;
		Vector3 rewardFbInvitePos;
		Vector3 rewardClosePos;

		/// <summary>
		/// Color takes floats from 0 to 1, so byte values are divided by 255; for example, 203/255
		/// is about 0.796. UpdateVideoRewardBt applies the active colour when an ad is ready and
		/// the grey one otherwise.
		/// </summary>
		static Color REWARD_ACTIVE_BT_COLOR = new Color (1, 203.0f / 255, 68.0f / 255);
		static Color REWARD_DEACTIVE_BT_COLOR = new Color (69.0f / 255, 69.0f / 255, 69.0f / 255);

		/// <summary>
		/// Awake runs before Start, so the saved settings are loaded before Start reads
		/// GameParams.controlType, sound and coin. The interstitial is loaded only if not already
		/// loaded, so FlickBtSched has one to show when the game starts.
		/// </summary>
		void Awake () {
				GameParams.GetSaveData ();

				AdmobUtils.showAdmobBanner ();
				if (!AdmobUtils.isInterstitialLoaded ()) {
						AdmobUtils.loadInterstitial ();
				}
		}

        // Use this for initialization
        void Start() {
                // Keeps the device screen from dimming while the menu is idle.
                Screen.sleepTimeout = SleepTimeout.NeverSleep;

                // These positions must be recorded before any press. Update restores them on
                // release, so a button moved before this point would keep its offset.
                startPos = startBt.transform.localPosition;
                ratePos = rateBt.transform.localPosition;
                tiltPos = tiltBt.transform.localPosition;
                touchPos = touchBt.transform.localPosition;
                fbPos = fbBt.transform.localPosition;
                soundPos = soundBt.transform.localPosition;
                addCoinPos = addCoinBt.transform.localPosition;
                yesPos = yesBt.transform.localPosition;
                noPos = noBt.transform.localPosition;
                arrowLeftPos = arrowLeftBt.transform.localPosition;
                arrowRightPos = arrowRightBt.transform.localPosition;

                rewardClosePos = rewardCloseBt.transform.localPosition;
                rewardVideoPos = rewardVideoBt.transform.localPosition;
                rewardFbInvitePos = rewardFbInviteBt.transform.localPosition;

                btClick = GetComponent<AudioSource>();

                // Brings the control frame, arrows, sound sprite and coin label in line with the
                // settings loaded in Awake.
                UpdateControlTypeBt();
                UpdateSoundBt();
                UpdateTotalCoin();

                InitVideoAds();
        }

        // Update is called once per frame
        void Update() {
                // Escape closes the reward layer if it is open; otherwise it toggles the exit
                // dialog. The early return skips click handling and UpdateVideoRewardBt for that
                // frame.
                if (Input.GetKeyDown(KeyCode.Escape)) {
                        if (rewardLayer.activeSelf) {
                                SetActiveRewardLayer(false);
                        } else {
                                exitDialog.SetActive(!exitDialog.activeSelf);
                        }
                        return;
                } else if (Input.GetMouseButtonDown(0)) {
                        // A zero-direction RaycastAll from the touched world point returns every
                        // 2D collider lying under that point, which is how buttons are hit-tested
                        // here.
                        Vector3 worldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                        RaycastHit2D[] hits = Physics2D.RaycastAll(worldPoint, Vector2.zero);

                        // The checks act as modal gating: while the exit dialog is open only Yes
                        // and No can be selected, then the reward layer's three buttons, and
                        // otherwise the nine main buttons. The first allowed hit wins because of
                        // the return.
                        foreach (RaycastHit2D hit in hits) {
                                if (hit.collider != null) {
                                        GameObject hitObj = hit.collider.gameObject;
                                        if (exitDialog.activeSelf) {
                                                if (hitObj == yesBt || hitObj == noBt) {
                                                        selectedObj = hitObj;
                                                        // Translate defaults to local space, so the pressed
                                                        // button shifts 0.02 right and 0.02 down to look
                                                        // pushed; the release branch puts it back.
                                                        hitObj.transform.Translate(2.0f / 100, -2.0f / 100, 0);
                                                        return;
                                                }
                                        } else if (rewardLayer.activeSelf) {
                                                if (hitObj == rewardVideoBt || hitObj == rewardFbInviteBt || hitObj == rewardCloseBt) {
                                                        selectedObj = hitObj;
                                                        hitObj.transform.Translate(2.0f / 100, -2.0f / 100, 0);
                                                        return;
                                                }
                                        } else {
                                                if (hitObj == startBt || hitObj == rateBt || hitObj == tiltBt || hitObj == touchBt || hitObj == fbBt || hitObj == soundBt || hitObj == addCoinBt || hitObj == arrowLeftBt || hitObj == arrowRightBt) {
                                                        selectedObj = hitObj;
                                                        hitObj.transform.Translate(2.0f / 100, -2.0f / 100, 0);
                                                        return;
                                                }
                                        }
                                }
                        }
                } else if (Input.GetMouseButtonUp(0)) {
                        // All buttons are restored, whichever was pressed, so no offset survives
                        // the release even if the pointer moved away.
                        startBt.transform.localPosition = startPos;
                        rateBt.transform.localPosition = ratePos;
                        tiltBt.transform.localPosition = tiltPos;
                        touchBt.transform.localPosition = touchPos;
                        fbBt.transform.localPosition = fbPos;
                        soundBt.transform.localPosition = soundPos;
                        addCoinBt.transform.localPosition = addCoinPos;
                        yesBt.transform.localPosition = yesPos;
                        noBt.transform.localPosition = noPos;
                        arrowLeftBt.transform.localPosition = arrowLeftPos;
                        arrowRightBt.transform.localPosition = arrowRightPos;

                        rewardCloseBt.transform.localPosition = rewardClosePos;
                        rewardFbInviteBt.transform.localPosition = rewardFbInvitePos;
                        rewardVideoBt.transform.localPosition = rewardVideoPos;

                        // Hit-testing is repeated at the release point. Pressing one button and
                        // releasing over another matches no branch, so nothing fires.
                        Vector3 worldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                        RaycastHit2D[] hits = Physics2D.RaycastAll(worldPoint, Vector2.zero);

                        // This chain does not check which panel is open. The gating still holds
                        // because selectedObj can only have been set to a button that the press
                        // branch allowed.
                        foreach (RaycastHit2D hit in hits) {
                                if (hit.collider != null) {
                                        if (hit.collider.gameObject == startBt && selectedObj == startBt) {
                                                OnStartClick();
                                                selectedObj = null;
                                        } else if (hit.collider.gameObject == rateBt && selectedObj == rateBt) {
                                                OnRateClick();
                                                selectedObj = null;
                                        } else if (hit.collider.gameObject == tiltBt && selectedObj == tiltBt) {
                                                OnTiltClick();
                                                selectedObj = null;
                                        } else if (hit.collider.gameObject == touchBt && selectedObj == touchBt) {
                                                OnTouchClick();
                                                selectedObj = null;
                                        } else if (hit.collider.gameObject == fbBt && selectedObj == fbBt) {
                                                OnFBClick();
                                                selectedObj = null;
                                        } else if (hit.collider.gameObject == soundBt && selectedObj == soundBt) {
                                                OnSoundClick();
                                                selectedObj = null;
                                        } else if (hit.collider.gameObject == addCoinBt && selectedObj == addCoinBt) {
                                                OnAddCoinClick();
                                                selectedObj = null;
                                        } else if (hit.collider.gameObject == yesBt && selectedObj == yesBt) {
                                                OnYesClick();
                                                selectedObj = null;
                                        } else if (hit.collider.gameObject == noBt && selectedObj == noBt) {
                                                OnNoClick();
                                                selectedObj = null;
                                        } else if (hit.collider.gameObject == arrowLeftBt && selectedObj == arrowLeftBt) {
                                                ArrowLeftClick();
                                                selectedObj = null;
                                        } else if (hit.collider.gameObject == arrowRightBt && selectedObj == arrowRightBt) {
                                                ArrowRightClick();
                                                selectedObj = null;
                                        } else if (hit.collider.gameObject == rewardVideoBt && selectedObj == rewardVideoBt) {
                                                OnRewardVideoBtClick();
                                                selectedObj = null;
                                        } else if (hit.collider.gameObject == rewardCloseBt && selectedObj == rewardCloseBt) {
                                                OnRewardCloseBtClick();
                                                selectedObj = null;

                                        } else if (hit.collider.gameObject == rewardFbInviteBt && selectedObj == rewardFbInviteBt) {
                                                OnRewardFbInviteBtClick();
                                                selectedObj = null;
                                        }
                                }
                        }

                        // The clear makes sure a later release without a matching press fires
                        // nothing.
                        selectedObj = null;
                }

                // Runs every frame except frames where Escape was handled, keeping the video
                // button's look and collider in step with ad readiness.
                UpdateVideoRewardBt();
        }

        /// <summary>
        /// Plays the click sound, then the flicker coroutine shows the interstitial and loads the
        /// game scene when it ends.
        /// </summary>
        void OnStartClick() {
                GameParams.PlaySound(btClick,0);
                StartCoroutine(FlickBtSched(true));
		}

		void OnRateClick() {
				GameParams.PlaySound(btClick,.0f);
				StartCoroutine (FlickBtSched (false));
		}

		/// <summary>
		/// Sets tilt control, persists it, and redraws the frame, arrows and button highlight to
		/// match.
		/// </summary>
		void OnTiltClick() {
				GameParams.PlaySound(btClick,.0f);
            GameParams.controlType = GameParams.TILT;
            GameParams.SaveControlType();

            UpdateControlTypeBt();
		}

		void OnTouchClick() {
				GameParams.PlaySound(btClick,.0f);
            GameParams.controlType = GameParams.TOUCH;
            GameParams.SaveControlType();

            UpdateControlTypeBt();
		}

        /// <summary>
        /// Logged-in users share right away. If the SDK is not yet initialized, init's callback
        /// logs in and the login callback then shares. If it is initialized but logged out, only
        /// the login step runs before sharing.
        /// </summary>
        void OnFBClick() {
				GameParams.PlaySound(btClick,.0f);
            if (FB.IsLoggedIn) {
                CallFBShareFeed();
            } else if (!FB.IsInitialized) {
                CallFBShareInit();
            } else if (!FB.IsLoggedIn) {
                CallFBShareLogin();
            }
        }

        /// <summary>
        /// Flips the sound flag, saves it, and swaps the button sprite to match.
        /// </summary>
        void OnSoundClick() {
				GameParams.PlaySound(btClick,.0f);
            GameParams.sound = !GameParams.sound;
            GameParams.SaveSound();

            UpdateSoundBt();
        }

        /// <summary>
        /// Opens the reward layer; SetActiveRewardLayer also hides this button while the layer is
        /// shown.
        /// </summary>
        void OnAddCoinClick() {
				GameParams.PlaySound(btClick,.0f);
            SetActiveRewardLayer(true);
        }

        /// <summary>
        /// Follows the same init, login, action chain as OnFBClick, but ends in a friend invite; a
        /// successful invite adds coins in InviteCallback.
        /// </summary>
        void OnAddCoinInviteClick() {
				GameParams.PlaySound(btClick,.0f);
            if (FB.IsLoggedIn) {
                InviteFacebook();
            } else if (!FB.IsInitialized) {
                CallFBInit();
            } else if (!FB.IsLoggedIn) {
                CallFBLogin();
            }
        }

        /// <summary>
        /// Yes opens the store page URL and leaves the dialog open; No quits the application.
        /// </summary>
        void OnYesClick() {
				GameParams.PlaySound(btClick,.0f);
				Application.OpenURL ("market://details?id=com.minigame.carracing");
        }

        void OnNoClick() {
				GameParams.PlaySound(btClick,.0f);
				Application.Quit ();
        }

        /// <summary>
        /// Both arrows start a 0.3-second slide of the control frame.
        /// </summary>
        void ArrowLeftClick() {
				GameParams.PlaySound(btClick,.0f);
				StartCoroutine (MoveControlFrameLeft (0.3f));
        }

        void ArrowRightClick() {
				GameParams.PlaySound(btClick,.0f);
				StartCoroutine (MoveControlFrameRight (0.3f));
        }

        /// <summary>
        /// The mode, its saved value, the label and the dimmed, disabled left arrow are set before
        /// the slide starts, so the arrow cannot be pressed again mid-slide. x moves from -6.23 to
        /// 0; with overTime 0.3, at 0.15 s the fraction is 0.5 and x is about -3.115. The loop's
        /// last frame stops short of 1, so the position is snapped to 0 afterwards, and only then
        /// is the right arrow re-enabled.
        /// </summary>
        IEnumerator MoveControlFrameLeft(float overTime) {
            controlModeText.GetComponent<TextMesh>().text = "Touch Mode";
            arrowLeftBt.collider2D.enabled = false;
            arrowLeftBt.GetComponent<SpriteRenderer>().color = new Color(47.0f / 255, 47.0f / 255, 47.0f / 255);
            GameParams.controlType = GameParams.TOUCH;
            GameParams.SaveControlType();

            float startTime = Time.time;
            while (startTime + overTime > Time.time) {
                float x = Mathf.Lerp(-6.23f, 0f, (Time.time - startTime) / overTime);
                controlFrameObj.transform.localPosition = new Vector3(x, 0, 0);
                yield return null;
            }

            controlFrameObj.transform.localPosition = new Vector3(0, 0, 0);

            arrowRightBt.collider2D.enabled = true;
            arrowRightBt.GetComponent<SpriteRenderer>().color = Color.white;
        }

        /// <summary>
        /// This is the mirror of MoveControlFrameLeft: it sets tilt mode, slides x from 0 to -6.23,
        /// snaps to -6.23, then re-enables the left arrow.
        /// </summary>
        IEnumerator MoveControlFrameRight(float overTime) {
            controlModeText.GetComponent<TextMesh>().text = "Tilt Mode";
            arrowRightBt.collider2D.enabled = false;
            arrowRightBt.GetComponent<SpriteRenderer>().color = new Color(47.0f / 255, 47.0f / 255, 47.0f / 255);
            GameParams.controlType = GameParams.TILT;
            GameParams.SaveControlType();

            float startTime = Time.time;
			while (startTime + overTime > Time.time) {
                float x = Mathf.Lerp(0f, -6.23f, (Time.time - startTime) / overTime);
                controlFrameObj.transform.localPosition = new Vector3(x, 0, 0);
				yield return null;
			}

            controlFrameObj.transform.localPosition = new Vector3(-6.23f, 0, 0);

            arrowLeftBt.collider2D.enabled = true;
            arrowLeftBt.GetComponent<SpriteRenderer>().color = Color.white;
        }

        /// <summary>
        /// Moves the hand marker beside the chosen label, then hides and shows that label three
        /// times at 0.1-second steps. That is five waits, about 0.5 s, and the label ends visible.
        /// After that, start shows the interstitial and loads the game scene, while rate opens the
        /// store page.
        /// </summary>
        IEnumerator FlickBtSched(bool isStart) {
            if (isStart) {
                hand.transform.localPosition = new Vector3(-1.5f, -1.13f, 0);
			startText.SetActive(false);
				yield return new WaitForSeconds(0.1f);
			startText.SetActive(true);
				yield return new WaitForSeconds(0.1f);
			startText.SetActive(false);
				yield return new WaitForSeconds(0.1f);
			startText.SetActive(true);
				yield return new WaitForSeconds(0.1f);
			startText.SetActive(false);
				yield return new WaitForSeconds(0.1f);
			startText.SetActive(true);

				AdmobUtils.showInterstitial ();

                Application.LoadLevel(GameParams.GAME_SCENE);
            } else {
                hand.transform.localPosition = new Vector3(-1.5f, -2.08f, 0);
			rateText.SetActive(false);
				yield return new WaitForSeconds(0.1f);
			rateText.SetActive(true);
				yield return new WaitForSeconds(0.1f);
			rateText.SetActive(false);
				yield return new WaitForSeconds(0.1f);
			rateText.SetActive(true);
				yield return new WaitForSeconds(0.1f);
			rateText.SetActive(false);
				yield return new WaitForSeconds(0.1f);
			rateText.SetActive(true);
				Application.OpenURL ("market://details?id=com.minigame.carracing");
			}
        }
        /// <summary>
        /// Changes no transparency: the object is placed at origin, held there for 2 seconds, slid
        /// linearly to target over overTime, then snapped to target and deactivated. The toasts use
        /// 0.3 s and a target 7.21 units along x.
        /// </summary>
        IEnumerator FadeOut (GameObject go, float overTime, Vector3 origin, Vector3 target){
				go.transform.localPosition = origin;
				yield return new WaitForSeconds (2.0f);
				float startTime = Time.time;
				while (Time.time < startTime + overTime){
					Vector3 pos = Vector3.Lerp (origin, target, (Time.time - startTime) / overTime);
					go.transform.localPosition = pos;
					yield return null;
				}
				go.transform.localPosition = target;
				go.SetActive(false);
        }

        void UpdateSoundBt() {
            Sprite newimg = GameParams.sound ? soundOn : soundOff;
            soundBt.GetComponent<SpriteRenderer>().sprite = newimg;
        }

        /// <summary>
        /// Any controlType other than TOUCH is drawn as tilt. Touch puts the frame at x 0, enables
        /// the right arrow, dims and disables the left one, and highlights the touch button. Tilt
        /// does the reverse, with the frame at x -6.23.
        /// </summary>
        void UpdateControlTypeBt() {
            if (GameParams.controlType == GameParams.TOUCH) {
                controlModeText.GetComponent<TextMesh>().text = "Touch Mode";
                controlFrameObj.transform.localPosition = new Vector3(0, 0, 0);

                arrowRightBt.collider2D.enabled = true;
                arrowRightBt.GetComponent<SpriteRenderer>().color = Color.white;
                arrowLeftBt.collider2D.enabled = false;
                arrowLeftBt.GetComponent<SpriteRenderer>().color = new Color(47.0f / 255, 47.0f / 255, 47.0f / 255);

                tiltBt.GetComponent<SpriteRenderer>().color = Color.white;
                touchBt.GetComponent<SpriteRenderer>().color = new Color(0, 1, 160.0f / 255);
            } else {
                controlModeText.GetComponent<TextMesh>().text = "Tilt Mode";
                controlFrameObj.transform.localPosition = new Vector3(-6.23f, 0, 0);

                arrowRightBt.collider2D.enabled = false;
                arrowRightBt.GetComponent<SpriteRenderer>().color = new Color(47.0f / 255, 47.0f / 255, 47.0f / 255);
                arrowLeftBt.collider2D.enabled = true;
                arrowLeftBt.GetComponent<SpriteRenderer>().color = Color.white;

                touchBt.GetComponent<SpriteRenderer>().color = Color.white;
                tiltBt.GetComponent<SpriteRenderer>().color = new Color(0, 1, 160.0f / 255);
            }
        }

        /// <summary>
        /// Shows or hides the reward layer and does the opposite to the add-coin button, so the
        /// layer cannot be reopened while it is open.
        /// </summary>
        void SetActiveRewardLayer(bool b) {
            rewardLayer.SetActive(b);
            addCoinBt.SetActive(!b);
        }

        /// <summary>
        /// Builds the coin label by string concatenation from the shared GameParams.coin.
        /// </summary>
        void UpdateTotalCoin() {
            totalCoinText.GetComponent<TextMesh>().text = "" + GameParams.coin;
        }

        /// <summary>
        /// Tints the notice text and border with the failure colour, shows the notice, and starts
        /// the slide-out that hides it about 2.3 seconds later.
        /// </summary>
        void ToastFailed(string message) {
            noticeText.GetComponent<TextMesh>().text = message;
            noticeText.GetComponent<TextMesh>().color = new Color(1, 133.0f / 255, 133.0f / 255);
            noticeBorder.GetComponent<SpriteRenderer>().color = new Color(1, 133.0f / 255, 133.0f / 255);
            noticeObj.SetActive(true);
            StartCoroutine(FadeOut(noticeObj, 0.3f, Vector3.zero, new Vector3(7.21f, 0.0f, 0.0f)));
        }

        /// <summary>
        /// This works like ToastFailed but uses the success colour.
        /// </summary>
        void ToastSuccess(string message) {
            noticeText.GetComponent<TextMesh>().text = message;
            noticeText.GetComponent<TextMesh>().color = new Color(51.0f / 255, 1, 235.0f / 255);
            noticeBorder.GetComponent<SpriteRenderer>().color = new Color(51.0f / 255, 1, 235.0f / 255);
            noticeObj.SetActive(true);
            StartCoroutine(FadeOut(noticeObj, 0.3f, Vector3.zero, new Vector3(7.21f, 0.0f, 0.0f)));
        }

        #region Facebook Function
        /// <summary>
        /// Starts the invite chain. OnInitComplete goes on to login, and OnHideUnity blocks the
        /// main buttons while the game is hidden.
        /// </summary>
        private void CallFBInit() {
            FB.Init(OnInitComplete, OnHideUnity);
        }

        private void OnInitComplete() {
            Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
            CallFBLogin();
        }

        /// <summary>
        /// Only the seven main menu buttons are switched; the arrows, exit dialog and reward layer
        /// buttons keep their colliders. Because the raycast hits only enabled colliders, presses
        /// on the main buttons are ignored while the game is hidden.
        /// </summary>
        private void OnHideUnity(bool isGameShown) {
            Debug.Log("Is game showing? " + isGameShown);
            if (!isGameShown) { //disable all action
                startBt.collider2D.enabled = false;
                rateBt.collider2D.enabled = false;
                tiltBt.collider2D.enabled = false;
                touchBt.collider2D.enabled = false;
                fbBt.collider2D.enabled = false;
                soundBt.collider2D.enabled = false;
                addCoinBt.collider2D.enabled = false;
            } else { //enable all action
                startBt.collider2D.enabled = true;
                rateBt.collider2D.enabled = true;
                tiltBt.collider2D.enabled = true;
                touchBt.collider2D.enabled = true;
                fbBt.collider2D.enabled = true;
                soundBt.collider2D.enabled = true;
                addCoinBt.collider2D.enabled = true;
            }
        }

        /// <summary>
        /// Requests read permissions; LoginCallback goes on to the invite once login succeeds.
        /// </summary>
        private void CallFBLogin() {
            FB.Login("public_profile,email,user_friends", LoginCallback);
        }

        private void CallFBLoginForPublish() {
            // It is generally good behavior to split asking for read and publish
            // permissions rather than ask for them all at once.
            //
            // In your own game, consider postponing this call until the moment
            // you actually need it.
            FB.Login("publish_actions", LoginCallback);
        }

        /// <summary>
        /// An invite needs three things: no error, FB.IsLoggedIn true, and a parsed response whose
        /// is_logged_in is true. A failure at any of these checks shows the login-failed toast. An
        /// empty or unparsable response ends the method with no toast and no invite.
        /// </summary>
        void LoginCallback(FBResult result) {
            Debug.Log(result.Text);

            if (result.Error != null)
                ToastFailed("Facebook login failed!");
            else {
                if (!FB.IsLoggedIn) {
                    ToastFailed("Facebook login failed!");
                } else {
                    //Store response to display on GUI
                    lastResponse = result.Text;

                    SimpleJSON.JSONNode responseData = ProcessDataFromServer(result.Text);
                    //Check Login Success
                    if (responseData != null) {
                        bool is_logged_in = responseData["is_logged_in"].AsBool;
                        if (is_logged_in) {
                            InviteFacebook();
                        } else {
                            ToastFailed("Facebook login failed!");
                        }
                    }
                }
            }
        }

        private void CallFBLogout() {
            FB.Logout();
        }

        //Function used when User wants to send an request to his friends.
        private void InviteFacebook() {
            // Sends an app request with the given message, limited to friends who are not yet app
            // users. The IDs stored in GameParams.fbList are excluded and at most 15 recipients
            // can be picked, with InviteCallback handling the result.
            FB.AppRequest(
              "Play game NES Road Fighter",
              null,
              new List<object>() { "app_non_users" },
              GameParams.fbList.ToArray(),
              15,
              string.Empty,
              null,
              InviteCallback
            );
        }

        /// <summary>
        /// Coins are awarded only for recipient IDs not already in the stored list. For example,
        /// with stored IDs {a,b} and a response of to=[b,c,d], count is 2 and the reward is 2 times
        /// COINS_PER_FRIEND. A response without recipients is treated as a cancel, and all-known
        /// recipients give the invited-already toast.
        /// </summary>
        void InviteCallback(FBResult result) {
            if (result.Error != null)
                ToastFailed("Facebook invite failed!");
            else {
                SimpleJSON.JSONNode responseData = ProcessDataFromServer(result.Text);
                if (responseData != null) {
                    SimpleJSON.JSONNode e = responseData["error"];
                    //Request Acceptance Error
                    if (e != null) {
                        ToastFailed("Facebook invite failed!");
                    } else {
                        SimpleJSON.JSONArray toArr = responseData["to"].AsArray;

                        //Accepted
                        if (toArr.Count > 0) {
                            int count = 0;

                            // The copy lets new IDs be checked and added without touching
                            // GameParams.fbList until the reward has been decided.
                            List<string> fbList = new List<string>();
                            for (int i = 0; i < GameParams.fbList.Count; i++) {
                                fbList.Add(GameParams.fbList[i]);
                            }

                            for (int i = 0; i < toArr.Count; i++) {
                                // Each ID is trimmed before comparison. Because new IDs are added
                                // as they are seen, a repeated ID in the same response is counted
                                // only once.
                                string s = toArr[i].Value.Trim();
                                if (!fbList.Contains(s)) {
                                    count++;
                                    fbList.Add(s);
                                }
                            }

                            if (count > 0) {
                                int coin = count * GameParams.COINS_PER_FRIEND;
                                ToastSuccess(count + " new users invited. " + coin + " coins added!");
                                GameParams.coin += coin;
                                totalCoinText.GetComponent<TextMesh>().text = "" + GameParams.coin;

                                // Only the newest EXCLUDE_SIZE_LIST IDs are kept, in their
                                // original order. If the limit were 5 and the merged list held 7,
                                // arr would receive items 2 through 6, and items 0 and 1 would be
                                // dropped.
                                if (fbList.Count <= GameParams.EXCLUDE_SIZE_LIST) {
                                    GameParams.fbList.Clear();
                                    GameParams.fbList.AddRange(fbList);
                                } else {
                                    string[] arr = new string[GameParams.EXCLUDE_SIZE_LIST];
                                    for (int i = 1; i <= GameParams.EXCLUDE_SIZE_LIST; i++) {
                                        arr[GameParams.EXCLUDE_SIZE_LIST - i] = fbList[fbList.Count - i];
                                    }

                                    GameParams.fbList.Clear();
                                    GameParams.fbList.AddRange(arr);
                                }
                                // The list, its expiry time (now plus CACHED_TIME) and the new
                                // coin total are saved together. A reward therefore never persists
                                // without the IDs that earned it.
                                GameParams.expire_at = DateTime.Now.Add(GameParams.CACHED_TIME);

                                GameParams.SaveFbList();
                                GameParams.SaveExpire();
                                GameParams.SaveCoin();
                            } else { //All invited
                                ToastFailed("Invited already! Try with others");
                            }
                        } else { //Cancelled
                            ToastFailed("Facebook invite cancelled!");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns null for null or empty text, or when parsing returns null; otherwise it returns
        /// the parsed root node. Both callers skip all further handling on null.
        /// </summary>
        public SimpleJSON.JSONNode ProcessDataFromServer(string data) {
            if (!string.IsNullOrEmpty(data)) {
                Debug.Log(data);
                SimpleJSON.JSONNode obj = SimpleJSON.JSONNode.Parse(data);
                Debug.Log(obj);

                if (obj != null) { //Check Existing Response
                    return obj;
                }
            }

            return null;
        }

        #endregion

        #region Facebook Function

        /// <summary>
        /// The share chain mirrors the invite chain with its own callbacks, so login ends in a feed
        /// post instead of an invite.
        /// </summary>
        private void CallFBShareInit() {
            FB.Init(OnShareInitComplete, OnHideUnity);
        }

        private void OnShareInitComplete() {
            Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
            CallFBShareLogin();
        }

        private void CallFBShareLogin() {
            FB.Login("public_profile,email,user_friends", LoginShareCallback);
        }

        private void CallFBShareLoginForPublish() {
            // It is generally good behavior to split asking for read and publish
            // permissions rather than ask for them all at once.
            //
            // In your own game, consider postponing this call until the moment
            // you actually need it.
            FB.Login("publish_actions", LoginShareCallback);
        }

        /// <summary>
        /// Failures only record the response text and show no toast. The feed dialog opens only
        /// when the parsed response has is_logged_in true.
        /// </summary>
        void LoginShareCallback(FBResult result) {
            if (result.Error != null)
                lastResponse = "Error Response:\n" + result.Error;
            else if (!FB.IsLoggedIn) {
                lastResponse = result.Text;
            } else {
                //Store response to display on GUI
                lastResponse = result.Text;

                SimpleJSON.JSONNode responseData = ProcessDataFromServer(result.Text);
                //Check Login Success
                if (responseData != null) {
                    bool is_logged_in = responseData["is_logged_in"].AsBool;
                    if (is_logged_in) {
                        CallFBShareFeed();
                    }
                }
            }
        }

        /// <summary>
        /// Posts a fixed store link with its name, caption and description, leaving the other feed
        /// fields empty.
        /// </summary>
        private void CallFBShareFeed() {
            Dictionary<string, string[]> feedProperties = null;
            if (IncludeFeedProperties) {
                feedProperties = FeedProperties;
            }

            FB.Feed(
                toId: "",
                link: "https://play.google.com/store/apps/details?id=com.minigame.carracing",
                linkName: "Classic Road Racing",
                linkCaption: "Classic Road Racing for Mobile!",
                linkDescription: "Play Classic Road Racing Free on Mobile now!",
                picture: "",
                mediaSource: "",
                actionName: "",
                actionLink: "",
                reference: "",
                properties: feedProperties
            );
        }

        #endregion

        #region Video Ads
        /// <summary>
        /// Only the first matching case runs: a missing ID, an unsupported platform, an already
        /// initialized SDK, or else a real Initialize call with the test-mode flag.
        /// </summary>
        private void InitVideoAds() {
            string gameId = androidGameId;

            if (String.IsNullOrEmpty(gameId))
                Debug.LogError("Failed to initialize Unity Ads. Game ID is null or empty.");
            else if (!Advertisement.isSupported)
                Debug.LogWarning("Unable to initialize Unity Ads. Platform not supported.");
            else if (Advertisement.isInitialized)
                Debug.Log("Unity Ads is already initialized.");
            else {
                Debug.Log(String.Format("Initialize Unity Ads using Game ID {0} with Test Mode {1}.",
                    gameId, (enableTestMode ? "enabled" : "disabled")));
                Advertisement.Initialize(gameId, enableTestMode);
            }
        }

        /// <summary>
        /// Does nothing while the reward layer is hidden. When no ad is ready, the button is greyed
        /// and its collider disabled, so the raycast cannot select it, and the waiting text
        /// replaces the coin display.
        /// </summary>
        void UpdateVideoRewardBt() {
            if (rewardLayer.activeSelf) {
                if (Advertisement.IsReady(null)) {
                    rewardVideoBt.GetComponent<SpriteRenderer>().color = REWARD_ACTIVE_BT_COLOR;
                    rewardVideoIcon.GetComponent<SpriteRenderer>().color = REWARD_ACTIVE_BT_COLOR;
                    rewardCoinLayer.SetActive(true);
                    rewardWaitingText.SetActive(false);
                    rewardVideoBt.collider2D.enabled = true;
                } else {
                    rewardVideoBt.GetComponent<SpriteRenderer>().color = REWARD_DEACTIVE_BT_COLOR;
                    rewardVideoIcon.GetComponent<SpriteRenderer>().color = REWARD_DEACTIVE_BT_COLOR;
                    rewardCoinLayer.SetActive(false);
                    rewardWaitingText.SetActive(true);
                    rewardVideoBt.collider2D.enabled = false;
                }
            }
        }

        /// <summary>
        /// A null placement ID asks for the default placement; HandleShowResult receives the
        /// outcome.
        /// </summary>
        void OnRewardVideoBtClick() {
                GameParams.PlaySound(btClick,.0f);
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show(null, options);
        }

        /// <summary>
        /// This reuses the add-coin invite flow, which plays the click sound itself.
        /// </summary>
        void OnRewardFbInviteBtClick() {
            OnAddCoinInviteClick();
        }

        void OnRewardCloseBtClick() {
                GameParams.PlaySound(btClick,.0f);
            SetActiveRewardLayer(false);
        }

        /// <summary>
        /// Only a finished video pays COINS_PER_VIDEO_ADS, which updates the label and saves the
        /// total at once. Skipped or failed videos show a failure toast and change no coins.
        /// </summary>
        private void HandleShowResult(ShowResult result) {
            switch (result) {
                case ShowResult.Finished:
                    ToastSuccess("Video completed. " + GameParams.COINS_PER_VIDEO_ADS + " coins added!");

                    GameParams.coin += GameParams.COINS_PER_VIDEO_ADS;
                    totalCoinText.GetComponent<TextMesh>().text = "" + GameParams.coin;
                    GameParams.SaveCoin();
                    break;

                case ShowResult.Skipped:
                    Debug.LogWarning("Video was skipped.");

                    ToastFailed("Video was skipped.");
                    break;

                case ShowResult.Failed:
                    Debug.LogError("Video failed to show.");
                    ToastFailed("Video failed to show.");
                    break;
            }
        }
        #endregion
    }

/*
 * Runs first-play tutorial steps, each a pair of delegates: one opens the step and one polls for
 * its end. Awake builds the three steps (tap to move, short jump, scarab combo) only while the
 * stored best score is below a threshold. showNextTutorial runs the current opener, which sets the
 * text and so the SHOWING state. Update then polls that step's check every frame. When the check
 * is met, hideTutorialText sets WAITING and advances the index, so the next showNextTutorial opens
 * the following step.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using GooglePlayGames;

using NordeVex.Encryption;

public class TutorialController : MonoBehaviour
{
	public Text m_tutorial_text;
	public GameObject m_tutorial_text_scarab;
	public PlayerController m_player;
	public BounceAchievementManager m_achievements;
	public GameObject m_first_scarab;
	public GameObject m_pointer_graphic;
	public CreepingWall m_game_wall;
	public GameObject m_predict_line_pool;

	/// <summary>
	/// If the best score is at or above this, no steps are added: with the default of 10, a best
	/// score of 9 still gets the tutorial.
	/// </summary>
	public int m_highscore_required_to_disable = 10;

	/// <summary>
	/// PREINIT is held only until the first step opens; showNextTutorial treats it like WAITING.
	/// </summary>
	private TutorialControllerState m_state;
	private int m_tutorial_index;

	private delegate void TutorialAction ();
	/// <summary>
	/// Each entry is a Tuple of TutorialAction: First opens the step, and Second is polled until
	/// the step ends.
	/// </summary>
	ArrayList tutorials = new ArrayList ();

	private enum TutorialControllerState {
		PREINIT,
		WAITING,
		SHOWING
	}

	/// <summary>
	/// A private read-only pair; inside this class the name Tuple resolves to these nested types.
	/// </summary>
	private class Tuple<T1, T2> {
		internal Tuple(T1 first, T2 second) {
			First = first;
			Second = second;
		}

		public T1 First { get; private set; }
		public T2 Second { get; private set; }
	}

	private static class Tuple {
		public static Tuple<T1, T2> New<T1, T2>(T1 first, T2 second) {
			return new Tuple<T1, T2>(first, second);
		}
	}

	private void Awake() {
		
		m_state = TutorialControllerState.PREINIT;
		m_tutorial_index = 0;

		if (Encryption.ReadEncrypted<int> (GameManager.PREFS_BEST_SCORE, 0) < m_highscore_required_to_disable) {
			tutorials.Add (new Tuple<TutorialAction, TutorialAction> (delegate {
				BlackFadeSpriteController.lightsOff();

				setTutorialText("Tap to move\nforward");
				// Stop player
				m_player.haltAtVelocity(4);

				GameManager.Instance.m_google_analytics.LogEvent("Gameplay", "Tutorial Open", "Tap To Move", 0);
			},
			delegate {
				// A tap counts only once the player is halted; earlier taps are ignored.
				if (Input.GetButtonDown ("Fire1") && m_player.isHalted ()) {
					BlackFadeSpriteController.lightsOn();

					m_pointer_graphic.SetActive (false);
					hideTutorialText ();
					m_player.resume ();

					GameManager.Instance.m_google_analytics.LogEvent("Gameplay", "Tutorial Close", "Tap To Move", 1);
				}
			}));


			tutorials.Add (new Tuple<TutorialAction, TutorialAction> (delegate {
				BlackFadeSpriteController.lightsOff();

				SpriteRenderer[] sprite_renderers = m_predict_line_pool.GetComponentsInChildren<SpriteRenderer>();
				for(int i = 0; i < sprite_renderers.Length; i++) {
					// Raises the prediction-line sprites to sorting order 115 while the step
					// shows; the close sets them back to 40.
					sprite_renderers[i].sortingOrder = 115;
				}

				setTutorialText("For short jumps\ntap later");
				// Halt platform creeper so
				m_game_wall.Halted = true;
				// Stop player
				m_player.haltAtVelocity(0);

				GameManager.Instance.m_google_analytics.LogEvent("Gameplay", "Tutorial Open", "Short Jump", 0);
			},
			delegate {
				// Either a press or a release ends the step, but only after the player has halted.
				if ((Input.GetButtonUp ("Fire1") || Input.GetButtonDown ("Fire1")) ) {

					if (m_player.isHalted ()) {
						BlackFadeSpriteController.lightsOn();

						SpriteRenderer[] sprite_renderers = m_predict_line_pool.GetComponentsInChildren<SpriteRenderer>();
						for(int i = 0; i < sprite_renderers.Length; i++) {
							sprite_renderers[i].sortingOrder = 40;
						}

						hideTutorialText ();
						m_game_wall.Halted = false;
						m_player.resume ();
						m_pointer_graphic.SetActive (false);

						GameManager.Instance.m_google_analytics.LogEvent("Gameplay", "Tutorial Close", "Short Jump", 1);
					}
				}
			}));

			tutorials.Add (new Tuple<TutorialAction, TutorialAction> (delegate {
				// With no first scarab, the opener does nothing: the state never becomes SHOWING
				// and the index stays, so a later showNextTutorial can retry this step.
				if (m_first_scarab != null) {
					new List<SpriteRenderer>(m_first_scarab.GetComponentsInChildren<SpriteRenderer>()).ForEach( (SpriteRenderer sprRenderer) => {
						sprRenderer.sortingOrder = 115;
					});

					m_first_scarab.GetComponent<ForegroundScarab>().m_outline_sprite.gameObject.SetActive(true);
					// Disable player input
					m_player.DisablePlayerInput = true;

					BlackFadeSpriteController.lightsOff();

					setTutorialText("\nadds combo");
					// Halt the wall
					m_game_wall.Halted = true;
					m_tutorial_text_scarab.SetActive (true);

					GameManager.Instance.m_google_analytics.LogEvent("Gameplay", "Tutorial Open", "Scarab Multiplier", 0);
				}

			}, 
			delegate {	

				// Ends when the scarab is dying or the player is more than 1 unit to its right,
				// since player input is disabled during this step.
				if ( m_first_scarab.GetComponent<ForegroundScarab>().IsDying || m_player.transform.position.x - m_first_scarab.transform.position.x > 1f) {
					new List<SpriteRenderer>(m_first_scarab.GetComponentsInChildren<SpriteRenderer>()).ForEach( (SpriteRenderer sprRenderer) => {
						sprRenderer.sortingOrder = 52;
					});

					// Enable player input
					m_player.DisablePlayerInput = false;

					BlackFadeSpriteController.lightsOn();

					// resume the wall
					m_game_wall.Halted = false;
					hideTutorialText ();
					m_tutorial_text_scarab.SetActive (false);

					GameManager.Instance.m_google_analytics.LogEvent("Gameplay", "Tutorial Close", "Scarab Multiplier", 0);

					// Completion is reported only here, at the last step.
					m_achievements.reportTutorialComplete();
				}
			}));
		}

		m_pointer_graphic.SetActive (false);
		m_tutorial_text.gameObject.SetActive (false);
	}

	private void Update() {
		// Polls only while a step shows; after the last step the index equals Count, so nothing
		// runs.
		if (m_tutorial_index < tutorials.Count && m_state == TutorialControllerState.SHOWING) {
			((Tuple<TutorialAction, TutorialAction>)tutorials[m_tutorial_index]).Second();
		}
	}

	public void showNextTutorial() {
		// The SHOWING guard stops a step from being reopened while it is already on screen.
		if (m_tutorial_index < tutorials.Count && m_state != TutorialControllerState.SHOWING) {
			((Tuple<TutorialAction, TutorialAction>)tutorials [m_tutorial_index]).First ();
		}
	}

	public void hideTutorialText() {
		// The guard makes repeated calls advance the index only once per step.
		if (m_state == TutorialControllerState.SHOWING) {

			m_tutorial_text.gameObject.SetActive (false);
			m_state = TutorialControllerState.WAITING;

			m_tutorial_index ++;
		}
	}

	private void setTutorialText(string text) {
		m_tutorial_text.text = text;
		m_tutorial_text.gameObject.SetActive (true);
		// Setting SHOWING here is what starts Update polling the step's check.
		m_state = TutorialControllerState.SHOWING;
	}
}

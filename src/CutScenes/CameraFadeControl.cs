/*
 * Drives an intro cutscene by fading a full-screen quad to hide or reveal the camera, while the
 * public methods switch engine sounds, an engine-fire object and closing text on in the order the
 * scene calls them. Awake finds the GameManager, stops the music, makes the quad fully opaque and
 * hides the fire, so the scene starts black. StartNewGame ends the sequence by showing the loader
 * with the user name and starting a new save.
 */
using System.Collections;
using Controllers;
using Models;
using UnityEngine;

namespace Controllers.ScriptedScenes
{
    public class CameraFadeControl : MonoBehaviour {

        public Renderer FadeQuadRenderer;

        public GameObject EngineFire;

        private GameManager _gameManager;

        void Awake()
        {
            _gameManager = FindObjectOfType<GameManager>();
            _gameManager.SoundManager.StopMusic("exigence", 0.3f);
            Material mat = FadeQuadRenderer.material;
            mat.color = new Color(mat.color.r, mat.color.g, mat.color.b, 1.0f);

            EngineFire.SetActive(false);
        }

    public void StartFadeIn()
    {
            StartCoroutine(ChangeAlpha(3.5f,1.0f,0.0f));
            _gameManager.SoundManager.PlayAtmoshere("airplane_engine_work", 0.5f, 1f, true);
    }

    public void StartFadeOut()
    {
        StartCoroutine(ChangeAlpha(4.0f, 0.0f, 1.0f));
        _gameManager.DisplayManager.ShowFullScreenText(
            "OCEAN IS HOME", 
            3f, 
            4f,
            2f);
    }

    private IEnumerator ChangeAlpha(float time, float from, float to)
    {
            Material mat = FadeQuadRenderer.material;
            float timeChange = 0f;
            // Alpha is lerped by the elapsed fraction. Fading from 1 to 0 over 3.5 s gives 0.5 at
            // 1.75 s. If time is 0, the loop is skipped and the last line sets the target alpha
            // directly.
            while (timeChange < time)
            {
                mat.color = new Color(mat.color.r, mat.color.g, mat.color.b,  Mathf.Lerp(from, to, timeChange / time));
                timeChange += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            mat.color = new Color(mat.color.r, mat.color.g, mat.color.b, to);
        }

        public void StartEngineFailureSounds()
        {
            _gameManager.SoundManager.StopAtmosphere("airplane_engine_work",0f);
            _gameManager.SoundManager.PlayAtmoshere("airplane_crash", 0f, 1f, false);

        }

        public void StartEngineFire()
        {
            EngineFire.SetActive(true);
        }

        public void StartNewGame()
        {
            _gameManager.DisplayManager.ShowLoader();
            _gameManager.DisplayManager.LoaderScreen.ShowPlayerId(_gameManager.DataManager.NetworkPart.NetworkApi.User.UserName);
            _gameManager.DataManager.SaveLoadManager.StartNewGame();
        }

    }
}

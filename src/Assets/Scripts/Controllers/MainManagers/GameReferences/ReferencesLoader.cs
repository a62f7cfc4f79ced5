/*
 * Runs startup loading: it logs in the stored user, or creates and signs up a default one, waits
 * for the server API's ReadyToPlay flag while filling the loader bar, then tries a dev-mode
 * reference load. If that load fails, it checks the build and reference versions stored in
 * PlayerPrefs, deletes a stale local references file, asks the server API for references and polls
 * RefLoadStatus with timeouts. Every path ends by invoking OnReferencesLoaded. Initialize must run
 * before LoadReferences, because every step reads _gameManager.
 */
using System.IO;
using UnityEngine;
using System.Collections;
using System;
using Assets.Scripts.Tools.WorkWithFiles;
using Assets.Scripts.Network.Models.RemoteConfigModels;
using Assets.Scripts.Network;
using Assets.Scripts.Network.Data;
using Assets.Scripts.Network.Models;

namespace Assets.Scripts.Controllers.MainManagers.GameReferences
{
	public class ReferencesLoader : MonoBehaviour
	{
		public Action OnReferencesLoaded;
		/// <summary>
		/// Only None and Abort are assigned in this class; the other states the coroutine waits for
		/// must be set from outside, such as by the server API call that receives this component.
		/// </summary>
		public RefLoadStatus RefLoadStatus;

		private GameManager _gameManager;

		public void Initialize(GameManager gameManager)
		{
			_gameManager = gameManager;
		}

		public void LoadReferences()
		{
			var networkService = _gameManager.GameServerApi; 

			var userData = networkService.LocalUserData;

			// Empty local data means there is no stored user, so a default user is signed up and
			// ReadyToPlay is set here; on the other branch, ReadyToPlay is left for the login to
			// set.
			if (string.IsNullOrEmpty(userData))
			{
				Debug.Log("Local user data NOT found...");
				networkService.CreateDefaultUserModel();
				networkService.SignUpAndLogin(networkService.User.UserName, networkService.User.Password);
				networkService.ReadyToPlay = true;
			}
			else
			{
				Debug.Log("Local user data found...");
				networkService.User = new ParseUser(userData);
				Debug.Log("Created user from local data...  " + userData);
				networkService.LogIn(networkService.User.UserName, networkService.User.Password, string.Empty);
			}

			Debug.Log("READY_TO_PLAY = " + networkService.ReadyToPlay);

			// LoadReferences returns before anything is loaded, so callers must wait for
			// OnReferencesLoaded.
			StartCoroutine(WaitForReadyToPlay());
		}

		private IEnumerator WaitForReadyToPlay()
		{
			Debug.Log("WAIT ReadyToPlay?");
			ParseRestGameServerApi networkService = _gameManager.GameServerApi;
			float timeout = 10f;
			float initialTimeOut = timeout;
			// Polls every 0.2 s for up to 10 s, which is about 50 steps. For example, at timeout
			// 9.8 the fill is 1 - 9.8/10 = 0.02 with "connection_to_server", and at 6 it is 0.4
			// with "planting_trees". At 5 or below the bar is no longer updated.
			while (timeout > 0f && !networkService.ReadyToPlay)
			{
				yield return new WaitForSeconds(0.2f);
				if (timeout > 7f)
				{
					_gameManager.DisplayManager.LoaderScreen.SetProgressBarFillAmount(1 - timeout / initialTimeOut, "connection_to_server");
				}
				else if (timeout > 5f)
				{
					_gameManager.DisplayManager.LoaderScreen.SetProgressBarFillAmount(1 - timeout / initialTimeOut, "planting_trees");
				}
				timeout -= 0.2f;
			}
			// A timeout only logs a warning and skips the 0.5 progress step; loading goes on
			// either way.
			if (networkService.ReadyToPlay)
			{
				_gameManager.DisplayManager.LoaderScreen.SetProgressBarFillAmount(0.5f, "awaking_animals");
				Debug.Log("WAIT FINISHED READY_TO_PLAY = " + networkService.ReadyToPlay);
				LoadReferencesWhenReadyToPlay();
			}
			else
			{
				Debug.LogWarning("READY TO PLAY TIMEOUT!");
				LoadReferencesWhenReadyToPlay();
			}
		}

		private void LoadReferencesWhenReadyToPlay()
		{
			// A successful dev-mode load with false fires the event and skips the whole download
			// path.
			bool loadResult = _gameManager.ReferencesManager.LoadReferencesDevMode(false);
			if (loadResult)
			{
			    if (OnReferencesLoaded != null) OnReferencesLoaded();
			}
			else
                StartCoroutine(LoadReferencesCoroutine());
		}

        private IEnumerator LoadReferencesCoroutine()
		{
			Debug.Log("START LoadReferencesCoroutine");
			// -1000 marks "no usable local references" and is checked again before the final load.
			int localRefVersion = -1000;
			var refManager = _gameManager.ReferencesManager;
			var networkService = _gameManager.GameServerApi;

			// сравниваем текущую и полученную с сервера версию игры
			if (PlayerPrefs.HasKey("BuildVersion"))
			{
				var localBuildVersion = PlayerPrefs.GetInt("BuildVersion");
				var recentBuildVersion = refManager.BuildVersion;
				// A changed build version invalidates the cached file, so the file is deleted and
				// the stored ReferenceVersion is reset to the marker.
				if (localBuildVersion != recentBuildVersion)
				{
					Debug.Log(string.Format("LocalBuildVer != RecentBuildVer ({0} != {1})", localBuildVersion, recentBuildVersion));
					File.Delete(refManager.LocalRefsPath);
					localRefVersion = -1000;
					if (PlayerPrefs.HasKey("ReferenceVersion"))
						PlayerPrefs.SetInt("ReferenceVersion", -1000);
				}
				else
				{
					Debug.Log(string.Format("LocalBuildVer == RecentBuildVer ({0} == {1})", localBuildVersion, recentBuildVersion));
				}
			}
			// A local file is kept only if a stored ReferenceVersion exists; a file without a
			// version is deleted.
			if (File.Exists(_gameManager.ReferencesManager.LocalRefsPath))
			{
				if (PlayerPrefs.HasKey("ReferenceVersion"))
				{
					localRefVersion = PlayerPrefs.GetInt("ReferenceVersion");
				}
				else
				{
					Debug.Log("DeleteFile because ReferenceVersion Not Found");
					File.Delete(refManager.LocalRefsPath);
					localRefVersion = -1000;
				}
			}
			Debug.Log("Check local ReferenceVersion = " + localRefVersion);

			// Both values are reset before the request so that a status left over from an earlier
			// run cannot end the waits early.
			RefLoadStatus = RefLoadStatus.None;
			refManager.RemoteRefVersion = -1000;
			Debug.Log("RefLoadStatus" + RefLoadStatus);

			// загружаем с сервера файл со ссылками
			if (networkService.User.IsLoggedIn)
			{
				Debug.Log ("User is LoggedIn, then try load refs from server");
				networkService.LoadReferences(localRefVersion, _gameManager, this);
			}
			else
			{
				Debug.Log ("User is NOT LoggedIn, LoadReferencesDevMode");
				// Without a login, the dev-mode load with true is used, the event fires and the
				// coroutine stops.
				refManager.LoadReferencesDevMode(true);
				if (OnReferencesLoaded != null) OnReferencesLoaded();
				Debug.Log("STOP LoadReferencesCoroutine");
				yield break;
			}

			// ждем информации по версии и размеру файла
			float timeout = 3.0f;
			// Waits up to 3 s (6 steps of 0.5 s), but only while the status is LoadingRefsInfo; if
			// it is still None, this loop is skipped.
			while (timeout > 0f && RefLoadStatus == RefLoadStatus.LoadingRefsInfo)
			{
				yield return new WaitForSeconds(0.5f);
				timeout -= 0.5f;
				Debug.Log("WAIT LoadingRefsInfo timeout = " + timeout);
			}

			if (RefLoadStatus != RefLoadStatus.RefsFileWritten)
			{
				// ждем когда файл будет загружен и сохранен
				timeout = 20.0f;
				// Waits up to 20 s (40 steps) for the file to be written or for the load to fail.
				while (RefLoadStatus != RefLoadStatus.RefsFileWritten &&
					   RefLoadStatus != RefLoadStatus.RefsLoadFailed &&
				       timeout > 0f)
				{
					yield return new WaitForSeconds(0.5f);
					timeout -= 0.5f;
					Debug.Log("WAIT RefsFileWritten timeout = " + timeout);
				}
				// если успешно загрузили, то сохраняем локально версию файла 
				if (RefLoadStatus == RefLoadStatus.RefsFileWritten)
				{
					Debug.Log("Save RemoteRefsVersion to local after zip was written");
					PlayerPrefs.SetInt("ReferenceVersion", refManager.RemoteRefVersion);
				}
				else if (RefLoadStatus == RefLoadStatus.RefsFileLoaded)
				{
					// This branch is reached when the 20 s ran out while the status was
					// RefsFileLoaded; this wait has no timeout and checks once per frame.
					while (RefLoadStatus != RefLoadStatus.RefsFileWritten)
					{
						yield return new WaitForEndOfFrame();
						Debug.Log("WAIT fileWritten?");
					}
					Debug.Log("STOP fileWritten!");
					Debug.Log("SET local ReferenceVersion = " + refManager.RemoteRefVersion);
					PlayerPrefs.SetInt("ReferenceVersion", refManager.RemoteRefVersion);
				}
				else
				{
					RefLoadStatus = RefLoadStatus.Abort;
				}
			}
			else
			{
				Debug.Log("FileWritten!");
				Debug.Log("SET local ReferenceVersion = " + refManager.RemoteRefVersion);
				PlayerPrefs.SetInt("ReferenceVersion", refManager.RemoteRefVersion);
			}

			// Dev mode is used only when there was no local version and no new file. For example,
			// with local version 5 and a failed download (Abort), the existing local file is
			// loaded.
			if (localRefVersion == -1000 && RefLoadStatus != RefLoadStatus.RefsFileWritten)
			{
				Debug.Log("locacl references NOT FOUND - load refs in dev mode...");
				refManager.LoadReferencesDevMode(true);
			}
			else
			{
				Debug.Log("SET local ReferenceVersion = " + refManager.RemoteRefVersion);
				if (RefLoadStatus == RefLoadStatus.RefsFileWritten)
					PlayerPrefs.SetInt("ReferenceVersion", refManager.RemoteRefVersion);
				refManager.LoadLocalReferences();
			}
		    // Fires on every path that reaches here, whether the file was newly written or the
		    // earlier one was kept.
		    if (OnReferencesLoaded != null) OnReferencesLoaded();
		}
    }
}

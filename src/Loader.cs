/*
 * Drives the startup screen: after a one-second pause it downloads eight assets in sequence
 * through AssetLoader, raising the slider by a tenth before each one. It then fetches version data
 * from a server and does one of three things: shows a connection error, opens the update dialog,
 * or loads the requested scene asynchronously. Update reads the shared async operation to keep the
 * slider moving during the scene load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using LitJson;

public class Loader : MonoBehaviour
{
    /// <summary>
    /// Null until LoadALevel starts the scene load; Update checks for null to decide whether to
    /// drive the slider.
    /// </summary>
    AsyncOperation async;
    public UnityEngine.UI.Slider slider;
    public GameObject initialLoaderBg;

	[Space]
	public UpdateDialog updatePanel;
	public  AlertDialog alertDialog;

	/// <summary>
	/// Hides the update dialog before any Start runs, so it appears only when the version check
	/// finds a mismatch.
	/// </summary>
	private void Awake()
    {
        updatePanel.gameObject.SetActive(false);
    }

	private void Start()
	{
		initialLoaderBg.SetActive(true);
		StartCoroutine(LoadAllGameAssets());
		alertDialog.gameObject.SetActive(false);
	}

	/// <summary>
	/// Each download is awaited before the next begins, so the slider value set before it counts
	/// how many have started.
	/// </summary>
	public IEnumerator LoadAllGameAssets()
	{
		yield return new WaitForSeconds(1);
		initialLoaderBg.SetActive(false);
		Debug.Log("downloading asset 1");
		slider.value = 0.1f;
		yield return StartCoroutine(AssetLoader.Instance.DownloadAsset("stw1", "GameS2WPrint", true));

		Debug.Log("downloading asset 2");
		slider.value = 0.2f;
		yield return StartCoroutine(AssetLoader.Instance.DownloadAsset("tc1", "Game90", true));

		Debug.Log("downloading asset 3");
		slider.value = 0.3f;
		yield return StartCoroutine(AssetLoader.Instance.DownloadAsset("dc1", "GameDC", true));

		Debug.Log("downloading asset 4");
		slider.value = 0.4f;
		yield return StartCoroutine(AssetLoader.Instance.DownloadAsset("jj1", "GameJJ_PS", true));

		Debug.Log("downloading asset 5");
		slider.value = 0.5f;
		yield return StartCoroutine(AssetLoader.Instance.DownloadAsset("jj2", "Game16C", true));

		Debug.Log("downloading asset 6");
		slider.value = 0.6f;
		yield return StartCoroutine(AssetLoader.Instance.DownloadAsset("fc1", "Game52C", true));

		Debug.Log("downloading asset 7");
		slider.value = 0.7f;
		yield return StartCoroutine(AssetLoader.Instance.DownloadAsset("rt1", "GameR", true));

		Debug.Log("downloading asset 8");
		slider.value = 0.8f;
		yield return StartCoroutine(AssetLoader.Instance.DownloadAsset("ab1", "GameAB", true));
		Debug.Log("downloading complete");

		// Started rather than yielded, so this coroutine ends while the version check and scene
		// load carry on.
		StartCoroutine(LoadALevel("wheel"));
	}

	/// <summary>
	/// Returns the response body once the request has finished, otherwise a literal placeholder;
	/// LoadALevel calls it only after polling until done.
	/// </summary>
	private string jsonData(WWW request)
	{
		if (request.isDone)
		{
			return request.text;
		}
		return "not loaded";
	}

	IEnumerator LoadALevel(string levelName)
	{
		
		var resultData = string.Empty;
        string versionUrl = "http://games.example/admin_office/api/getVersion.php";
		var http = new WWW(versionUrl);
		while (!http.isDone)
		{
			yield return null;
		}
		if (string.IsNullOrEmpty(http.error))
		{
			resultData = jsonData(http);
		}
		else
		{
			// On any request error the scene is never loaded; the alert stays up and the request
			// is disposed before stopping.
			alertDialog.gameObject.SetActive(true);
			alertDialog.SetText("Error Connecting to server");
			Debug.Log("Error Connecting to server");
			http.Dispose();
			yield break;
		}
		http.Dispose();

		var versionData = JsonMapper.ToObject<VersionObject>(resultData);

		// Any difference from the running build's version string, including a null P, stops here
		// and hands over to the update dialog.
		if (versionData.P != Application.version)
		{
			updatePanel.gameObject.SetActive(true);
			updatePanel.Upgrade();
			yield break;
		}

		yield return new WaitForSeconds(1);
		initialLoaderBg.SetActive(false);
		async = SceneManager.LoadSceneAsync(levelName );

		yield return async;
	}

	void Update()
    {
        if (async != null)
        {
            // Scene loading reports up to 0.9 before activation, so dividing by 0.9 maps that to
            // 0..1, with 0.7 as the floor; for example, progress 0.45 gives 0.5, shown as 0.7.
            float progress = Mathf.Clamp(async.progress / 0.9f, 0.7f, 1f);
            slider.value = progress;
        }
	}
}

/// <summary>
/// LitJson fills these properties by matching JSON keys to property names; only P is read here.
/// </summary>
public class VersionObject
{
	public string P { get; set; }
	public string D { get; set; }
    public string M { get; set; }
}

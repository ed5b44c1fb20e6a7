using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Util;
using Util.Singleton;

public class Select : MonoBehaviour
{
	// Start is called before the first frame update
	void Start()
	{
		
	}

	/// <summary>
	/// スタートボタンが押されたときに呼ばれるメソッド
	/// </summary>
	public void OnClickStart()
	{
		// Logs the click as an error entry.
		Debug.LogError( "Click" );
		// Requests StageSelect through SceneController and also loads its build index directly.
		SingletonMonoBehaviour<SceneController>.Instance.LoadScene( SceneController.SceneName.StageSelect );
		SceneManager.LoadScene( (int)SceneController.SceneName.StageSelect );

	}

	IEnumerator Wait()
	{
		yield return null;
		GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
	}

}

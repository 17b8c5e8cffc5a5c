/*
 * A persistent singleton that runs queued callbacks during Update and shares a screenshot from the
 * death camera with a score message. Operations passed to PushToMainQueue run once each, in the
 * order added, on the next Update, and then the queue is cleared. The three support queries return
 * false.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using EasyMobile;
public class RecordingManager : MonoBehaviour {


	private delegate void MainQueueDelegate();
	public delegate void SettingsChangedDelegate();

	List<MainQueueDelegate> mainQueue;
	public SettingsChangedDelegate SettingsChanged;

	bool hasNewRecording;
	bool deviceCanRecord;
	bool enableFaceCam;
	bool enableRecording = true;

	static RecordingManager _instance;
	/// <summary>
	/// On first access, this finds the RecordingManager in the scene and caches it; the result is
	/// null if none exists.
	/// </summary>
	public static RecordingManager Instance
	{
		get
		{
			if (_instance == null) {
				_instance = (RecordingManager)FindObjectOfType(typeof(RecordingManager));
			}
			return _instance;
		}
	}

	void Start(){
		DontDestroyOnLoad(gameObject);
		// The queue is created here, so Update and PushToMainQueue depend on Start having run
		// first.
		mainQueue = new List<MainQueueDelegate>();
	}

	void OnDestroy() 
	{
	}

	private void PushToMainQueue(MainQueueDelegate operation)
	{
		if(operation != null)
			mainQueue.Add(operation);
	}

	public bool IsEveryplaySupported()
	{
		return false;
	}

	public bool IsFaceCamSupported()
	{
		return false;
	}

	public bool IsRecordingSupported()
	{
		return false;
	}

	public void ToggleFaceCam()
	{
	}

	void RequestFaceCamPermission()
	{
	}

	public bool IsFaceCamEnabled()
	{
		return enableFaceCam;
	}

	public void ToggleRecording()
	{
	}
	
	public bool IsRecordingEnabled()
	{
		return enableRecording;
	}

	public void StartFaceCam()
	{
	}

	private void startFaceCam()
	{
	}

	public void StopFaceCam()
	{
	}

	private void stopFaceCam()
	{
	}

	public void StartRecording()
	{
	}

	private int lastScore;
	private DeathState lastDeath;
	private void startRecording()
	{
	}

	void Update() 
	{
		if(mainQueue.Count > 0)
		{
			// The whole batch runs in insertion order before Clear empties the list.
			foreach(MainQueueDelegate op in mainQueue)
			{
				op();
			}
			mainQueue.Clear();
		}
	}

	public void PauseRecording()
	{
	}
	private void pauseRecording()
	{
	}

	public void ResumeRecording()
	{
	}
	private void resumeRecording()
	{
	}

	public void StopRecording(int sessionScore, DeathState howDied)
	{
	}

	private void stopRecording()
	{
	}

	public bool HasNewRecording()
	{
		return hasNewRecording;
	}

	public void TakeScreenshot(DeathCamera cam)
	{
		cam.TakeScreenshot();
	}

	public void ShareScreenshot(ShareType shareType = ShareType.GENERAL)
	{
		// The image comes from the death camera's render target rather than the screen, so it
		// holds whatever that camera last rendered.
		Camera cam = DeathCamera.Instance.GetComponent<Camera>();
		RenderTexture renderTexture = cam.targetTexture;
		
		if(renderTexture == null) 
		{ 
			Debug.Log("DeathCamera: target is null!");
			return;
		}
		Texture2D screenShot = new Texture2D( renderTexture.width,  renderTexture.height, TextureFormat.RGB24, true );
		Rect r = new Rect(0f, 0f, renderTexture.width, renderTexture.height);
		
		// ReadPixels copies from the active render texture, so the camera target is made active
		// only for the copy and reset afterwards.
		RenderTexture.active = cam.targetTexture;
		
		screenShot.ReadPixels(r, 0, 0, true);
		screenShot.Apply();
		RenderTexture.active = null; // Added to avoid errors  
		
		string url = "https://play.google.com/store/apps/details?id=com.garsarel.crossyheroes";

		// The message uses the stored top score, not the score of the session just played.
		MobileNativeShare.ShareTexture2D(screenShot, "Crossy Heroes", "I scored " +
			GameData.GetTopScore() + " in Crossy Heroes! Can you beat me?" +
				 Environment.NewLine
				+ "#CrossyHeroes" + Environment.NewLine +
			url, string.Empty);
		Destroy(screenShot);
	}

}

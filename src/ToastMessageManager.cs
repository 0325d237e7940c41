/*
 * Shows Android toast messages from Unity and does nothing on other platforms. Start caches the
 * current activity and the application context, so it must run before ShowToastOnUIThread.
 * ShowToastOnUIThread posts ShowToast to the activity's UI thread, where the Toast is created,
 * shown for LENGTH_SHORT and its Java references disposed.
 */
using UnityEngine;

public class ToastMessageManager : Singleton<ToastMessageManager>
{
    string toastString;
    string input;
	AndroidJavaObject currentActivity;
	AndroidJavaClass UnityPlayer;
	AndroidJavaObject context; 

	void Awake()
	{
		Immortalize();

	}

	void Start() {
		if (Application.platform == RuntimePlatform.Android)
		{
			UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			context = currentActivity.Call<AndroidJavaObject>("getApplicationContext");
		}
	}

	public void ShowToastOnUIThread(string toastString)
	{
		if (Application.platform == RuntimePlatform.Android)
		{
		this.toastString = toastString;
		// The lambda passes the method parameter, not the field, so each toast shows the text it
		// was requested with.
		currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(() => ShowToast(toastString)));
		}
	}
	
	void ShowToast(string toastString)
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			AndroidJavaClass Toast = new AndroidJavaClass("android.widget.Toast");
			AndroidJavaObject javaString = new AndroidJavaObject("java.lang.String", toastString);
			AndroidJavaObject toast = Toast.CallStatic<AndroidJavaObject>("makeText", context, javaString, Toast.GetStatic<int>("LENGTH_SHORT"));
			toast.Call("show");
			toast.Dispose(); javaString.Dispose(); Toast.Dispose();
		}
	}
}

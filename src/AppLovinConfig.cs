/*
 * A lazily created singleton that gets the Supersonic Android bridge instance through JNI when
 * first used and passes the AppLovin SDK key to it. It uses AndroidJavaClass, so it needs the
 * Android runtime.
 */
using UnityEngine;

public class AppLovinConfig
{
	private static readonly string AndroidBridge = "com.supersonic.unity.androidbridge.AndroidBridge";
	private static AppLovinConfig mInstance;
	
	private static AndroidJavaObject _androidBridge;
	
	public AppLovinConfig ()
	{
		// The using block releases only the class reference. The bridge instance it returns is
		// kept in the static field.
		using( AndroidJavaClass cls = new AndroidJavaClass( AndroidBridge ) ) 
		{
			_androidBridge = cls.CallStatic<AndroidJavaObject>("getInstance");
		}
	}
	
	public static AppLovinConfig Instance
	{
		get 
		{
			if( mInstance == null ) 
			{
				mInstance = new AppLovinConfig();
			}
			
			return mInstance;
		}
	}
	
	public void setSdkKey(string key)
	{
		_androidBridge.Call ("setAppLovinSDKKey", key);
	}
}

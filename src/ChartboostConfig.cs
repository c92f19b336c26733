/*
 * A lazily created singleton that gets the Supersonic Android bridge instance through JNI when
 * first used and passes the Chartboost app id and app signature to it. It uses AndroidJavaClass,
 * so it needs the Android runtime.
 */
using UnityEngine;

public class ChartboostConfig
{
	private static readonly string AndroidBridge = "com.supersonic.unity.androidbridge.AndroidBridge";
	private static ChartboostConfig mInstance;
	
	private static AndroidJavaObject _androidBridge;
	
	public ChartboostConfig ()
	{
		// The using block releases the class reference, while the bridge object stays in the
		// static field for later calls.
		using( AndroidJavaClass cls = new AndroidJavaClass( AndroidBridge ) ) 
		{
			_androidBridge = cls.CallStatic<AndroidJavaObject>("getInstance");
		}
	}
	
	public static ChartboostConfig Instance
	{
		get 
		{
			if( mInstance == null ) 
			{
				mInstance = new ChartboostConfig();
			}
			
			return mInstance;
		}
	}
	
	/// <summary>
	/// Each setter calls a Java method by name on the bridge, and the string values pass through
	/// unchanged.
	/// </summary>
	public void setAppId(string appId)
	{
		_androidBridge.Call ("setChartboostAppId", appId);
	}
	
	public void setAppSignature(string appSignature)
	{
		_androidBridge.Call ("setChartboostAppSignature", appSignature);
	}
}

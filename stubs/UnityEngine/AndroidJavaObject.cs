// Stand-in for UnityEngine.AndroidJavaObject (Unity engine): a Java object handle; there is no Java here, so calls do nothing.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args)
		{
		}

		internal AndroidJavaObject()
		{
		}

		public void Call(string methodName, params object[] args)
		{
		}

		public void Dispose()
		{
		}
	}
}

/*
 * Declares static Java class calls, with or without a typed return value.
 */
using Facebook.Unity;

namespace Facebook.Unity.Mobile.Android
{
	internal interface IAndroidJavaClass
	{
		T CallStatic<T>(string methodName);

		void CallStatic(string methodName, params object[] args);
	}
}

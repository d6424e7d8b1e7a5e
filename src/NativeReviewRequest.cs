using UnityEngine;

#if UNITY_IOS

using System.Runtime.InteropServices;

public class NativeReviewRequest 
{

	
	[DllImport ("__Internal")]
	private static extern void _RequestReview();
	
	public static void RequestReview() {
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			_RequestReview ();
		}
	}
}
#else
public class NativeReviewRequest
{
    public static void RequestReview()
    {
    }
}
#endif

/*
 * Initializes the Facebook SDK on Start and, once initialization completes, requests login with
 * profile, email and friends read permissions.
 */
using UnityEngine;
using Facebook.Unity;
using System.Collections.Generic;

public class FacebookLogin : MonoBehaviour {

	private bool isFBInit = false;
	
	void Start() 
	{
		CallFBInit();
	}
	
	private void CallFBInit() 
	{

		FB.Init(OnInitComplete,null,null);
	}
	
	private void OnInitComplete() 
	{
		Debug.Log ("InitCompleted: " + FB.AppId);	
		isFBInit = true;

		OnClickFBLogin();

	}
	
	private void OnClickFBLogin() 
	{
		CallFBLogin();
	}
	
	
	private void CallFBLogin() 
	{
		Debug.Log ("Enter FBLogin success");
		List<string> datosFB = new List<string>();
		datosFB.Add("public_profile");
		datosFB.Add("email");
		datosFB.Add("user_friends");
		// The result callback is null, so nothing here reacts to the login outcome.
		FB.LogInWithReadPermissions(datosFB, null);
	}
	
}

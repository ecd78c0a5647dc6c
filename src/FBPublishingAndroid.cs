/*
 * Shares a saved screenshot to Facebook through FacebookAndroid once a web request shows the
 * device is online. DoFacebookPosting marks the post pending and either logs in with email and
 * user_birthday read permissions, asks for publish permission, or posts the file read from
 * persistent data. The session-opened and reauthorization-succeeded events subscribed in OnEnable
 * resume the pending post, and completionHandler updates the share prompt. Its static login and
 * permission flags are separate from those of FBPublishing.
 */
using UnityEngine;
using System.Collections;

public class FBPublishingAndroid : MonoBehaviour
{
	/// <summary>
	/// Static, so a later instance starts from the permission state the last session reported.
	/// </summary>
	public static bool _hasPublishPermission = false;
 	public static bool _hasPublishActions;
	private bool _canUserUseFacebookComposer;
	public static bool isFBLoggedIn = false;
	
	public string screenshotFilename;
	public string screenshotMSG; 
	private int RetryCounter = 0;
	/// <summary>
	/// Set while a share waits on login or reauthorization; the event handlers post only while it
	/// is set.
	/// </summary>
	private bool isPostImage = false;
	
	// Facebook Connectivity
	private WWW www;
	private bool isIntenetAvailable = false;
	
	public GameObject levelChangePanel, 
						internetMessage, 
						FBPublishDialog;
	
	public UILabel 		FBMessage;
	public GameObject 	FBPublishBtn;

	private void Awake()
    {
		isIntenetAvailable = false;
        // Runs once per instance, before Start and before any share can begin.
        FacebookAndroid.init( true );
    }
    private void Start()
    {
        isPostImage = false;
    }
	
	private IEnumerator checkConniction( string FileName ) 
	{
		// Each share makes its own check request, so one made while offline is not reused.
		www = new WWW ("http://www.google.com");
		// The coroutine waits here for the request; an error counts as offline.
		yield return www;

		Debug.Log("www");
        if (www.error != null) 
		{
			 MonoBehaviour.print ("faild to connect to internet, trying after 2 seconds.");
            isIntenetAvailable = false;
			
			// Offline: the internet message replaces the dialog and no post is attempted.
			NGUITools.SetActive(internetMessage, true);
			NGUITools.SetActive(levelChangePanel, false);	
			NGUITools.SetActive(FBPublishDialog, false);	
        } 
		else 
		{
			NGUITools.SetActive(levelChangePanel, false);	
			NGUITools.SetActive(internetMessage, false);	
			
            MonoBehaviour.print ("connected to internet");
            isIntenetAvailable = true;
			
			// Online: posting starts straight away with the given file name, without initialising
			// the plugin again.
			DoFacebookPosting(FileName);
        }
    }

    private void OnEnable()
    {
		// Each handler added here is removed in OnDisable, so a disabled component stops receiving
		// these events.
		FacebookManager.loginFailedEvent += loginFailedEvent;	
        FacebookManager.reauthorizationFailedEvent += reauthorizationFailedEvent;
        FacebookManager.graphRequestCompletedEvent += graphRequestCompletedEvent;
        FacebookManager.reauthorizationSucceededEvent += reauthorizationSucceededEvent;
		FacebookManager.sessionOpenedEvent += sessionOpenedEvent;
    }
	
	private void OnDisable()
    {
		FacebookManager.loginFailedEvent -= loginFailedEvent;
		FacebookManager.reauthorizationFailedEvent -= reauthorizationFailedEvent;
        FacebookManager.graphRequestCompletedEvent -= graphRequestCompletedEvent;
        FacebookManager.reauthorizationSucceededEvent -= reauthorizationSucceededEvent;
		FacebookManager.sessionOpenedEvent -= sessionOpenedEvent;
    }
	
	private void loginFailedEvent( string error )
    {	
		Debug.Log("Facebook login failed: " + error );
		// The share button is shown again so another attempt can start.
		FBMessage.text = "Facebook login failed. Please try again.";
		FBPublishBtn.SetActive(true);
    }
	
	private void reauthorizationFailedEvent( string error )
    {
        Debug.Log( "reauthorizationFailedEvent: " + error );
		
		FBMessage.text = "Authorization failed. Please try again.";
		FBPublishBtn.SetActive(true);
    }
	
	private void sessionOpenedEvent()
    {
        Debug.Log( "Successfully logged in to Facebook" );
		Debug.Log("sessionOpenedEvent ::::::::::::::::::::: ");
        // The granted permissions are logged for inspection before the flags are set.
        var permissions = FacebookAndroid.getSessionPermissions();
		
        Prime31.Utils.logObject( permissions );
		
		// A login asks for read permissions only, so publish permission is read from the session
		// and, when missing, the pending post goes through the reauthorization.
		_hasPublishPermission = FacebookAndroid.getSessionPermissions().Contains( "publish_actions" ); 
		
		_hasPublishActions = FacebookAndroid.getSessionPermissions().Contains( "publish_actions" );
		Debug.Log(">>>>>>>>>> _hasPublishPermission : " + _hasPublishPermission + "sessionOpenedEvent2: " + RetryCounter + "_hasPublishActions : " + _hasPublishActions + " isPostImage : " + isPostImage);
		
		// Marked logged in after the flags are read, so DoReAuthenticationForPublishing sees both.
		isFBLoggedIn = true;
		if(isPostImage)
		{
			DoReAuthenticationForPublishing();
		}
    }
	
	private void reauthorizationSucceededEvent()
    {
        Debug.Log( "reauthorizationSucceededEvent" );
		// A granted reauthorization sets publish permission to true; the post still needs
		// publish_actions to be present.
		_hasPublishPermission = true; 
		
		_hasPublishActions = FacebookAndroid.getSessionPermissions().Contains( "publish_actions" );
		
		Debug.Log(">>>>>>>>>> reauthorizationSucceededEvent2 : " + RetryCounter);
		Debug.Log(">>>>>>>>>> reauthorizationSucceededEvent2 : PostImage - _hasPublishPermission : " + _hasPublishPermission);
		// Posts only while the share is still pending and publish_actions is in the session.
		if(isPostImage && _hasPublishPermission && _hasPublishActions){
			PostImage();
		}
    }

    private void graphRequestCompletedEvent( object obj )
    {
        Debug.Log( "graphRequestCompletedEvent" );
        Prime31.Utils.logObject( obj );
    }
	
	private void DoReAuthenticationForPublishing(){
		try
		{
			string[] PUBLISH_PERMISSIONS = { "publish_actions", "publish_stream" };
			if(isFBLoggedIn && !_hasPublishPermission){
				// Requests publish_actions and manage_friendlists; a grant arrives in
				// reauthorizationSucceededEvent, a refusal in reauthorizationFailedEvent.
				FacebookAndroid.reauthorizeWithPublishPermissions(new string[] {"publish_actions", "manage_friendlists"}, FacebookSessionDefaultAudience.Everyone);
			}else{
				Debug.Log(">>>>>>>>>> DoReAuthenticationForPublishing > Else > PostImage");
				PostImage();
			}
		}
		catch (System.Exception ex)
		{
			Debug.Log("Error occured @ DoReAuthenticationForPublishing : " + ex.Message + " - " + ex.StackTrace);
		}
	}
	
	private void PostImage( )
    {
		try
		{
			RetryCounter = 1;
			// Needs both the login and publish flags; a missing screenshot returns with the share
			// still pending.
			if(isFBLoggedIn && _hasPublishPermission ){
			    string path = Application.persistentDataPath + "/" + screenshotFilename;
			    if( !System.IO.File.Exists( path ) )
			    {
			        Debug.LogError( "there is no screenshot avaialable at path: " + path );
			        return;
			    }
			    byte[] imageData = System.IO.File.ReadAllBytes( path );
			    Facebook.instance.postImage( imageData, screenshotMSG , completionHandler );
				// Cleared once the post is sent, so later session or reauthorization events don't
				// post it again.
				isPostImage = false;
			}else if(RetryCounter < 3){
				RetryCounter++;
			}else{
				Debug.Log("Unsuccessful FB publishing");
			}
		}
		catch (System.Exception ex)
		{
			Debug.Log("Error occured @ PostImage : " + ex.Message + " - " + ex.StackTrace);
		}
    }
	
	public void PostImageToFacebook(string FileName, string ScreenMSG)
	{
		screenshotMSG = ScreenMSG;
		StartCoroutine (checkConniction(FileName));
	}
	
	public void DoFacebookPosting(string FileName)
	{
		try
		{
			isPostImage = true;
			screenshotFilename = FileName;
			
			Debug.Log("PostImageToFacebook > isFBLoggedIn : " + isFBLoggedIn + " --  SessionVaild: " + FacebookBinding.isSessionValid() + " - _hasPublishPermission : " + _hasPublishPermission);
			// Branches in order: no login asks for email and user_birthday read permission,
			// continuing in sessionOpenedEvent; logged in without publish permission reauthorizes;
			// otherwise the image is posted now.
			if(!isFBLoggedIn){
				Debug.Log(">>>>>>>>>> if(!isFBLoggedIn)");
				string[] READ_permission = { "email", "user_birthday"  }; 
				FacebookAndroid.loginWithReadPermissions( READ_permission );
			}
			else if(isFBLoggedIn && !_hasPublishPermission){
				Debug.Log(">>>>>>>>>>else if(isFBLoggedIn && !_hasPublishPermission)");
				DoReAuthenticationForPublishing();
			}
			else if(isFBLoggedIn && _hasPublishPermission){
				Debug.Log(">>>>>>>>>>else if(isFBLoggedIn && _hasPublishPermission)");
				PostImage();
			}
		}
		catch (System.Exception ex)
		{
			Debug.Log(">>>>>>>>>>Error occured @ PostImageToFacebook : " + ex.Message + " - " + ex.StackTrace);
		}
	}
	
	private void completionHandler( string error, object result )
    {
        // A non-null error restores the share prompt and button while both exist; success shows a
        // confirmation and hides the button.
        if( error != null )
        {
            Debug.LogError( error );
			if(FBMessage != null && FBPublishBtn != null){
				FBMessage.text = "Do you want to share your stack progress\n with your Facebook friends ?";
				FBPublishBtn.SetActive(true);
			}
        }
        else
        {
			Debug.Log(">>>>>>>>>>Successfully published to FB");
			if(FBMessage != null && FBPublishBtn != null)
			{
				FBMessage.text = "Successfully published to Facebook.";
				FBPublishBtn.SetActive(false);
			}
		    Prime31.Utils.logObject( result );
        }
    }
}

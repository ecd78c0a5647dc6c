/*
 * Shares a saved screenshot to Facebook once a web request shows the device is online.
 * PostImageToFacebook stores the message and starts the check; on success the panels are hidden,
 * the binding is initialised again and DoFacebookPosting marks a post pending, then logs in with
 * read permission, asks for publish permissions or posts straight away. Facebook manager events
 * subscribed in OnEnable carry the chain on: an opened session leads to the publish step, and a
 * successful reauthorization posts when both publish permissions are held. PostImage reads the
 * file from persistent data and completionHandler updates the share prompt.
 */
using UnityEngine;
using System.Collections;

public class FBPublishing : MonoBehaviour
{
	/// <summary>
	/// Static, so login and permission state outlives any one instance of this component.
	/// </summary>
	public static bool _hasPublishPermission = false;
 	public static bool _hasPublishActions;
	private bool _canUserUseFacebookComposer;
	public static bool isFBLoggedIn = false;
	
	public string screenshotFilename;
	public string screenshotMSG; 
	private int RetryCounter = 0;
	/// <summary>
	/// Pending-post flag: set by DoFacebookPosting and cleared once postImage is called; the
	/// session and reauthorization handlers go on to posting only while it is set.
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
        FacebookBinding.init();
    }
    private void Start()
    {
        isPostImage = false;
    }
	
	private IEnumerator checkConniction( string FileName ) 
	{
		// Each share makes its own check request, so one made while offline is not reused.
		www = new WWW ("http://www.google.com");
		// The coroutine pauses here until the request finishes, then checks its error.
		yield return www;
		
		Debug.Log("www");
        if (www.error != null) 
		{
			 MonoBehaviour.print ("faild to connect to internet, trying after 2 seconds.");
            isIntenetAvailable = false;
			
			NGUITools.SetActive(internetMessage, true);
			NGUITools.SetActive(levelChangePanel, false);	
			NGUITools.SetActive(FBPublishDialog, false);	
        } 
		else 
		{
			NGUITools.SetActive(levelChangePanel, false);	
			NGUITools.SetActive(internetMessage, false);	
			
			//For retrying/get SessionToken after deauthonticating
			FacebookBinding.init();
			
            MonoBehaviour.print ("connected to internet");
            isIntenetAvailable = true;
			
			DoFacebookPosting(FileName);
        }
    }

    private void OnEnable()
    {
		// Each handler added here is removed in OnDisable, so a disabled component stops receiving
		// these manager events.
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
		// Clearing the flag makes the next share try to log in again, and the share button comes
		// back.
		isFBLoggedIn = false;
		
		Debug.Log("Facebook login failed: " + error );
		FBMessage.text = "Facebook login failed. Please try again.";
		FBPublishBtn.SetActive(true);
    }
	
	private void reauthorizationFailedEvent( string error )
    {
        Debug.Log( "reauthorizationFailedEvent: " + error );
		
		FBMessage.text = "Authorization failed. Please try again.";
		FBPublishBtn.SetActive(true);
    }
	
	private void graphRequestCompletedEvent( object obj )
    {
        Prime31.Utils.logObject( obj );
    }
	
	private void reauthorizationSucceededEvent()
    {
        // Both permissions are read from the session; posting here needs both.
        _hasPublishPermission = FacebookBinding.getSessionPermissions().Contains( "publish_stream" );
		_hasPublishActions = FacebookBinding.getSessionPermissions().Contains( "publish_actions" );
       
		Debug.Log(">>>>>>>>>> reauthorizationSucceededEvent2 : " + RetryCounter);
		Debug.Log(">>>>>>>>>> reauthorizationSucceededEvent2 : PostImage - _hasPublishPermission : " + _hasPublishPermission);
		if(isPostImage && _hasPublishPermission && _hasPublishActions){
			PostImage();
		}
    }

    private void sessionOpenedEvent()
    {
		_hasPublishPermission = FacebookBinding.getSessionPermissions().Contains( "publish_stream" );
		_hasPublishActions = FacebookBinding.getSessionPermissions().Contains( "publish_actions" );
		Debug.Log(">>>>>>>>>> _hasPublishPermission : " + _hasPublishPermission + "sessionOpenedEvent2: " + RetryCounter + "_hasPublishActions : " + _hasPublishActions + " isPostImage : " + isPostImage);
		isFBLoggedIn = true;
		// A session opened while a share is pending goes on to the publish permission step.
		if(isPostImage){
			DoReAuthenticationForPublishing();
		}
    }
	
	private void DoReAuthenticationForPublishing(){
		try
		{
			string[] PUBLISH_PERMISSIONS = { "publish_actions", "publish_stream" };
			// Without publish_stream a reauthorization is requested and its success event posts;
			// otherwise posting happens now. Exceptions are logged, not passed on to the caller.
			if(isFBLoggedIn && !_hasPublishPermission){
				//to get facebook publish_* permission after deauthorizing our Stack Checkout APP
				FacebookBinding.reauthorizeWithPublishPermissions(PUBLISH_PERMISSIONS, FacebookSessionDefaultAudience.Everyone);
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
			// A missing screenshot file logs an error and returns with the post still pending.
			if(isFBLoggedIn && _hasPublishPermission ){
			    string path = Application.persistentDataPath + "/" + screenshotFilename;
			    if( !System.IO.File.Exists( path ) )
			    {
			        Debug.LogError( "there is no screenshot avaialable at path: " + path );
			        return;
			    }
			    byte[] imageData = System.IO.File.ReadAllBytes( path );
			    Facebook.instance.postImage( imageData, screenshotMSG , completionHandler );
				// Cleared once the post is sent, before completionHandler reports.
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
			// Branches in order: not logged in asks for email read permission and resumes in
			// sessionOpenedEvent; logged in without publish permission goes to reauthorization;
			// otherwise the image is posted.
			if(!isFBLoggedIn){
				Debug.Log(">>>>>>>>>> if(!isFBLoggedIn)");
				string[] READ_permission = { "email" }; 
				FacebookBinding.loginWithReadPermissions( READ_permission );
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
        // A non-null error means the post failed.
        if( error != null )
        {
            Debug.LogError( error );
			// On error the share prompt and button come back so the user can try again, while they
			// still exist.
			if(FBMessage != null && FBPublishBtn != null){
				FBMessage.text = "Do you want to share your stack progress\n with your Facebook friends ?";
				FBPublishBtn.SetActive(true);
			}
        }
        else
        {
			Debug.Log(">>>>>>>>>>Successfully published to FB");
			// On success the message changes and the button is hidden.
			if(FBMessage != null && FBPublishBtn != null){
				FBMessage.text = "Successfully published to Facebook.";
				FBPublishBtn.SetActive(false);
			}
				
            Prime31.Utils.logObject( result );
        }
    }
}

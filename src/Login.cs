/*
 * Handles keyboard interaction on the login panel: it focuses the username field when enabled,
 * selects the login button at start, moves focus downward on Tab and runs LoginController's login
 * on Enter. It also toggles a small loader animation and the close-button background for other UI
 * code.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Aptitude;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

public class Login : MonoBehaviour
{
	public Image clsBtnHolderBg;
	Animator animator;
	public GameObject loader;
	public Button loginButton;
	public InputField usernameField;

    EventSystem system;

    public Toggle rememberMe;

    void Start()
    {
        // Cached once; Update assumes the same event system stays current.
        system = EventSystem.current;

        animator = loader.GetComponent<Animator>();
		system.SetSelectedGameObject(loginButton.gameObject, new BaseEventData(system));
	}

	private void OnEnable()
	{
		usernameField.Select();
		usernameField.ActivateInputField();
	}

	public void OnSignUp()
	{
        UIManager.Instance.signupPanel.SetActive(true);
	}

	public void EnableBtnHolderBg(bool enable)
	{
        clsBtnHolderBg.gameObject.SetActive(enable);
	}

    public void PlayLoaderAnim()
	{
        animator.gameObject.SetActive(true);
        // A transition duration of 0 switches to the loadersmall state immediately.
        animator.CrossFade("loadersmall", 0);
	}

	public void StopLoaderAnim()
	{
        animator.gameObject.SetActive(false);
	}

    void Update()
    {
        if ( Input.GetKeyDown( KeyCode.Tab ) && system.currentSelectedGameObject )
        {
            // Follows the navigation set on the current selection, which must carry a Selectable
            // component.
            Selectable selectable = system.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnDown();
            
            if ( selectable != null )
            {
                InputField inputfield = selectable.GetComponent<InputField>();
                if ( inputfield != null )
                {
                    inputfield.OnPointerClick( new PointerEventData( system ) );  //if it's an input field, also set the text caret
                }
                system.SetSelectedGameObject( selectable.gameObject, new BaseEventData( system ) );
            }
            else
            {
                Debug.Log( "next nagivation element not found" );
                // When nothing lies further down, focus wraps back to the username field.
                OnEnable();
            }
        }

        if ( Input.GetKeyDown("enter") || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) )
		{
			// Looks up the camera by name on every Enter press, so the object must be named
			// exactly Main Camera.
			var loginController = GameObject.Find("Main Camera").GetComponent<Aptitude.LoginController>();
			loginController.OnLoginButtonClick();
		}
    }
}

/*
 * Login form that posts trimmed credentials to /UserAuthentication and turns a successful reply
 * into exactly one role flag: supervisor, entity, doctor or colegio. That role picks which menu
 * panels appear, and other screens read the flags, nombre() and getLoginInfo(). Logout resets all
 * of this and returns to the login panel. Enter submits while _isInCurrentPanel is true, which
 * holds from start until a successful login.
 */
using UnityEngine;
using System;
using System.Linq;
using Newtonsoft.Json;

using UnityEngine.UI;

public class Authentication : MonoBehaviour
{
	private authenticationResult _authenticationResult;
    private RESTAccess restAccess;

	/// <summary>
	/// Gates the Enter key in Update; cleared on successful login and set again by Logout.
	/// </summary>
	private bool _isInCurrentPanel = true;
	private bool _isColegio = false;
	private bool _isMedico = false;
	private bool _isEntidad = false;
	private bool _isSupervisor = false;
	private string _nombre = string.Empty;

	#region PUBLIC_VARIABLES

	public InputField txtUsuario;
	public InputField txtContraseña;
	public GameObject pnlActual;
	public GameObject pnlMenuGeneral;
	public Text txtUserName;
	public GameObject pnlWrong;
	public GameObject pnlMenuOperacionesFull;
	public GameObject pnlMenuOperacionesAuditoria;
	public GameObject pnlMenuExportacion;
	public GameObject pnlCaller;
	#endregion
	// Use this for initialization
	void Start ()
    {
        restAccess = GameObject.Find("MainScreen").GetComponent<RESTAccess>();
    }

	void Update ()
	{
		if (_isInCurrentPanel) {
			if (Input.GetKeyDown (KeyCode.KeypadEnter) || Input.GetKeyDown (KeyCode.Return)) {
				btnIngresar_click ();
			}
		}
	}

	public void btnIngresar_click ()
    {
        // The user name is upper-cased while the password is only trimmed, so the password keeps
        // its case.
        string user = this.txtUsuario.text.Trim().ToUpper();
        string pass = this.txtContraseña.text.Trim();

        if (user != string.Empty && pass != string.Empty)
        {
            authInfo ai = new authInfo();
            ai.usuario = user;
            ai.password = pass;

            string param = JsonConvert.SerializeObject(ai);

			restAccess.POST ("/UserAuthentication", param, authentication_Ok);            
        }
        else
        {
            // Rebind resets the animator so WrongLogin plays again from its start on each failure.
            Animator anim = GameObject.Find("MainScreen/MainArea/Login/Panel").GetComponent<Animator>();
            anim.enabled = true;
            anim.Rebind();
            anim.Play("WrongLogin");
			this.txtUserName.text = string.Empty;
        }
    }

	public void Logout()
	{
		_isColegio = false;
		_isMedico = false;
		_isEntidad = false;
		_isSupervisor = false;
		_nombre = string.Empty;
		_isInCurrentPanel = true;
		// getLoginInfo returns null until the next successful login.
		_authenticationResult = null;

		this.pnlMenuGeneral.SetActive (false);
		this.pnlMenuOperacionesFull.SetActive (false);
		this.pnlMenuOperacionesAuditoria.SetActive (false);
		this.pnlCaller.SetActive (false);
		this.pnlActual.SetActive (true);

		txtUsuario.text = string.Empty;
		txtContraseña.text = string.Empty;
		this.txtUsuario.Select ();
		this.txtUsuario.ActivateInputField ();

		this.txtUserName.text = string.Empty;
	}

	public authenticationResult getLoginInfo()
	{
		return this._authenticationResult;
	}

	public bool isColegio ()
	{
		return _isColegio;
	}

	public bool isMedico ()
	{
		return _isMedico;
	}

	public bool isEntidad ()
	{
		return _isEntidad;
	}

	public bool isSupervisor ()
	{
		return _isSupervisor;
	}

	public string nombre()
	{
		return _nombre;
	}
	
	private void authentication_Ok (string results)
    {
		this._authenticationResult = JsonConvert.DeserializeObject<authenticationResult>(results);
        if (this._authenticationResult.ErrorCode == 0)
        {
			this._nombre = _authenticationResult.nombre;

			// Supervisor clears all other flags, entity wins over doctor when both ids are
			// nonzero, and both ids zero gives colegio; e.g. idEntidad 5 and idMedico 7 without
			// supervisor leave only entity, so exactly one menu block below runs.
			this._isColegio = _authenticationResult.idEntidad == 0 && _authenticationResult.idMedico == 0;
			this._isMedico = _authenticationResult.idMedico != 0;
			this._isEntidad = _authenticationResult.idEntidad != 0;
			this._isSupervisor = _authenticationResult.isSupervisor;

			if (_isSupervisor) {
				this._isMedico = false;
				this._isEntidad = false;
				this._isColegio = false;
			}
			if (_isEntidad) {
				this._isMedico = false;
			}
			if (_isMedico) {
				this._isEntidad = false;
			}

			this.pnlActual.SetActive (false);
			this.pnlCaller.SetActive (true);
			this.pnlMenuGeneral.SetActive (true);
			// Supervisor and entity get the full operations menu, colegio the export menu, doctor
			// the audit menu.
			if (_isSupervisor) {
				this.pnlMenuOperacionesFull.SetActive (true);
				this.pnlMenuOperacionesAuditoria.SetActive (false);
				this.pnlMenuExportacion.SetActive (false);
			} 
			if (_isColegio) {
				this.pnlMenuOperacionesFull.SetActive (false);
				this.pnlMenuOperacionesAuditoria.SetActive (false);
				this.pnlMenuExportacion.SetActive (true);
			}
			if (_isEntidad) {
				this.pnlMenuOperacionesFull.SetActive (true);
				this.pnlMenuOperacionesAuditoria.SetActive (false);
				this.pnlMenuExportacion.SetActive (false);
			}
			if (_isMedico) {
				this.pnlMenuOperacionesFull.SetActive (false);
				this.pnlMenuOperacionesAuditoria.SetActive (true);
				this.pnlMenuExportacion.SetActive (false);
			}
			this._isInCurrentPanel = false;
			this.txtUserName.text = _authenticationResult.nombre;
		} 
		else
        {
            // A nonzero ErrorCode gives the same feedback as empty fields.
            Animator anim = GameObject.Find("MainScreen/MainArea/Login/Panel").GetComponent<Animator>();
            anim.enabled = true;
            anim.Rebind();
            anim.Play("WrongLogin");
			this.txtUserName.text = string.Empty;
        }
    }    
}

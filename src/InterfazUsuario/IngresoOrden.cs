/*
 * Runs an insured-person (afiliado) lookup screen that searches the backend in one of two modes:
 * by credential plus optional order number, or by document type plus number. Each search POSTs
 * through RESTAccess, and read_Ok copies the answer into the controls of both identification
 * panels. When nothing is found, a message box offers manual entry or a retry. Siguiente collects
 * the active panel into _afiliado, validates it, fetches the obra social to copy its gravada flag,
 * then hands over to IngresoOrden2. loadCombos chains the provincias and tipos-documento requests,
 * and the last callback makes the panel visible. The Enter key is routed through _currentEnter.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;

/// <summary>
/// Implements IClearMemory through clearMemory. Both identification panels keep parallel sets of
/// controls, and the read paths write into both sets regardless of which panel is showing.
/// </summary>
public class IngresoOrden : MonoBehaviour, IClearMemory
{
    #region Propiedades
    /// <summary>
    /// Holds either "Credencial" or "TipoNroDocumento". Every branch tests only for "Credencial",
    /// so any other value behaves as the document mode.
    /// </summary>
    private string _tipoFormulario = "Credencial";
    /// <summary>
    /// Replaced with a fresh instance with empty nested objects by clearAll, filled from the active
    /// panel by getFieldsValues, and passed to pnlNext once validation succeeds.
    /// </summary>
    private afiliado _afiliado;
    /// <summary>
    /// Option i of both provincia dropdowns shows provincias[i], so a dropdown value is used
    /// directly as an index into this list.
    /// </summary>
    private provinciasListResult _provinciasListResult;
    /// <summary>
    /// Same index correspondence as the provincias list, used by BuscarTipoNroDocumento_click and
    /// getFieldsValues to turn a dropdown value into a tipoDocumento.
    /// </summary>
    private tiposDocumentosListResult _tiposDocumentosListResult;
    /// <summary>
    /// Last search response, kept so the combo callbacks and obraSocialChanged can read the found
    /// afiliado's provincia, tipo de documento, sexo and csc after read_Ok has returned.
    /// </summary>
    private afiliadoResult _afiliadoResult;
    /// <summary>
    /// Received through setEntidad and forwarded unchanged to pnlNext in readOS_ok.
    /// </summary>
    private int _idEntidad;
    /// <summary>
    /// Latch set on Enter press and cleared on release, so one key press triggers at most one
    /// action.
    /// </summary>
    private bool _processingEnter = false;
    /// <summary>
    /// Selects what Enter does in Update: 1 credential search, 2 document search, 3 Siguiente, 4
    /// create after a failed search; -1 or any other value makes Enter do nothing.
    /// </summary>
    private int _currentEnter = -1;
    /// <summary>
    /// Gates all keyboard handling in Update. EnterForm sets it, while btnSiguiente_click and
    /// clearMemory clear it.
    /// </summary>
    private bool _isInCurrentForm = false;
    /// <summary>
    /// Id of the afiliado found by the last search, or 0 when none was found or after clearAll.
    /// getFieldsValues copies it into _afiliado.id, and the combo callbacks use it to decide
    /// whether to preselect the afiliado's values.
    /// </summary>
    private int _id;
    /// <summary>
    /// Controls ending in Credencial belong to pnlIdentificacionCredencial, and those ending in
    /// TipoNroDocumento belong to pnlIdentificacionTipoNroDocumento.
    /// </summary>
    public InputField txtCredencialCredencial;
    public InputField txtNroOrdenCredencial;
    public InputField txtVigenciaDesdeCredencial;
    public InputField txtVigenciaHastaCredencial;
    public InputField txtApellidoCredencial;
    public InputField txtNombreCredencial;
    public Dropdown cboSexoCredencial;
    public InputField txtDireccionCredencial;
    public InputField txtCodigoPostalCredencial;
    public InputField txtCiudadCredencial;
    public Dropdown cboProvinciaCredencial;
    public InputField txtTelefonoCredencial;
    public InputField txtEmailCredencial;
    public InputField txtCuitCredencial;
    public InputField txtFechaNacimientoCredencial;
    public Dropdown cboTipoDocumentoCredencial;
    public InputField txtDocumentoCredencial;
    public UIDropDownSearch uiddObraSocialCredencial;
    public UIDropDownSearch uiddPlanCredencial;
    /// <summary>
    /// Labels are recolored red or black by validateFields to flag invalid fields, and reset to
    /// black by setControlsBlack.
    /// </summary>
    public Text lblCredencialCredencial;
    public Text lblNroOrdenCredencial;
    public Text lblVigenciaDesdeCredencial;
    public Text lblVigenciaHastaCredencial;
    public Text lblApellidoCredencial;
    public Text lblNombreCredencial;
    public Text lblDireccionCredencial;
    public Text lblCodigoPostalCredencial;
    public Text lblCiudadCredencial;
    public Text lblTelefonoCredencial;
    public Text lblEmailCredencial;
    public Text lblCuitCredencial;
    public Text lblFechaNacimientoCredencial;
    public Text lblDocumentoCredencial;
    public Text lblCboObrasSocialesCredencial;
    public Text lblCboPlanObraSocialCredencial;
    public Dropdown cboTipoDocumentoTipoNroDocumento;
    public InputField txtDocumentoTipoNroDocumento;
    public InputField txtApellidoTipoNroDocumento;
    public InputField txtNombreTipoNroDocumento;
    public Dropdown cboSexoTipoNroDocumento;
    public InputField txtDireccionTipoNroDocumento;
    public InputField txtCodigoPostalTipoNroDocumento;
    public InputField txtCiudadTipoNroDocumento;
    public Dropdown cboProvinciaTipoNroDocumento;
    public InputField txtTelefonoTipoNroDocumento;
    public InputField txtEmailTipoNroDocumento;
    public InputField txtCuitTipoNroDocumento;
    public InputField txtFechaNacimientoTipoNroDocumento;
    public InputField txtCredencialTipoNroDocumento;
    public InputField txtNroOrdenTipoNroDocumento;
    public InputField txtVigenciaDesdeTipoNroDocumento;
    public InputField txtVigenciaHastaTipoNroDocumento;
    public UIDropDownSearch uiddObraSocialTipoNroDocumento;
    public UIDropDownSearch uiddPlanTipoNroDocumento;
    public Text lblDocumentoTipoNroDocumento;
    public Text lblApellidoTipoNroDocumento;
    public Text lblNombreTipoNroDocumento;
    public Text lblDireccionTipoNroDocumento;
    public Text lblCodigoPostalTipoNroDocumento;
    public Text lblCiudadTipoNroDocumento;
    public Text lblTelefonoTipoNroDocumento;
    public Text lblEmailTipoNroDocumento;
    public Text lblCuitTipoNroDocumento;
    public Text lblFechaNacimientoTipoNroDocumento;
    public Text lblCredencialTipoNroDocumento;
    public Text lblNroOrdenTipoNroDocumento;
    public Text lblVigenciaDesdeTipoNroDocumento;
    public Text lblVigenciaHastaTipoNroDocumento;
    public Text lblCboObrasSocialesTipoNroDocumento;
    public Text lblCboPlanObraSocialTipoNroDocumento;
    /// <summary>
    /// pnlActual is this screen and pnlCaller the screen it returns to. pnlMsgBox, pnlSombra and
    /// pnlMenuDisabled are shown together when a search finds nothing.
    /// </summary>
    public GameObject pnlActual;
    public GameObject pnlCaller;
    public GameObject pnlError;
    public GameObject pnlIdentificacionCredencial;
    public GameObject pnlIdentificacionTipoNroDocumento;
    public Text txtError;
    public GameObject pnlMsgBox;
    public GameObject pnlSombra;
    public GameObject pnlMenuDisabled;
    /// <summary>
    /// Next step of the flow. It receives the afiliado and the entidad before its EnterForm is
    /// called.
    /// </summary>
    public IngresoOrden2 pnlNext;
    /// <summary>
    /// When true, the next tiposDocumentos_Ok only rebuilds the dropdowns, clears this flag and
    /// returns without showing the panel.
    /// </summary>
    private bool _isUpdatingCombo = false;

    /// <summary>
    /// Resolved in Start, so any method that posts requests depends on Start having run first.
    /// </summary>
    private RESTAccess restAccess;
    #endregion Propiedades

    #region Eventos
    /// <summary>
    /// Wires the control events once. The handlers read whichever panel is active at the time they
    /// fire, not the one active at wiring time.
    /// </summary>
    void Start()
    {
        // Depends on a scene object named "MainScreen" carrying a RESTAccess component.
        restAccess = GameObject.Find("MainScreen").GetComponent<RESTAccess>();

        // Both obra social pickers share one handler, which retargets both plan pickers at once.
        uiddObraSocialCredencial.OnValueChanged += obraSocialChanged;
        uiddObraSocialTipoNroDocumento.OnValueChanged += obraSocialChanged;

        // The typed text is ignored by the lambdas; each handler rereads its own field, trims it
        // and reformats it in place.
        txtFechaNacimientoCredencial.onEndEdit.AddListener(i => { fechaNacimientoCredencialEndEdit(); });
        txtFechaNacimientoTipoNroDocumento.onEndEdit.AddListener(i => { fechaNacimientoTipoNroDocumentoEndEdit(); });
        txtVigenciaDesdeCredencial.onEndEdit.AddListener(i => { fechaVigenciaDesdeCredencialEndEdit(); });
        txtVigenciaDesdeTipoNroDocumento.onEndEdit.AddListener(i => { fechaVigenciaDesdeTipoNroDocumentoEndEdit(); });
        txtVigenciaHastaCredencial.onEndEdit.AddListener(i => { fechaVigenciaHastaCredencialEndEdit(); });
        txtVigenciaHastaTipoNroDocumento.onEndEdit.AddListener(i => { fechaVigenciaHastaTipoNroDocumentoEndEdit(); });

        // The CSC inputs are found by child name and start locked. Only obraSocialChanged or
        // read_Ok unlock them, for the obra social that needs a CSC.
        pnlIdentificacionTipoNroDocumento.transform.Find("txtCSC").GetComponent<InputField>().interactable = false;
        pnlIdentificacionCredencial.transform.Find("txtCSC2").GetComponent<InputField>().interactable = false;
    }

    /// <summary>
    /// Polls the keyboard each frame, but only while this form is current.
    /// </summary>
    void Update()
    {
        if (_isInCurrentForm)
        {
            // Either Enter key counts. GetKeyDown is true only on the press frame, and the latch
            // below also blocks repeats until the key is released.
            if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
            {
                if (!_processingEnter)
                {
                    _processingEnter = true;

                    // The case chosen depends on the stage: search before a result, Siguiente
                    // after a found afiliado, create after the not-found message box.
                    switch (_currentEnter)
                    {
                        case 1:
                            BuscarCredencial_click();
                            break;
                        case 2:
                            BuscarTipoNroDocumento_click();
                            break;
                        case 3:
                            btnSiguiente_click();
                            break;
                        case 4:
                            msgBoxCrear_click();
                            break;
                    }
                }
            }

            // Releasing Enter re-arms the latch so the next press is handled.
            if (Input.GetKeyUp(KeyCode.KeypadEnter) || Input.GetKeyUp(KeyCode.Return))
            {
                if (_processingEnter)
                {
                    _processingEnter = false;
                }
            }
        }
    }
    #endregion Eventos

    #region Metodos

    /// <summary>
    /// Entry point called from another screen. It resets both panels, locks the detail fields and
    /// always opens in document mode with Enter bound to the document search. The panel is not made
    /// visible here; loadCombos starts the request chain whose final callback, tiposDocumentos_Ok,
    /// activates pnlActual.
    /// </summary>
    public void EnterForm()
    {
        _isInCurrentForm = true;
        // clearAll runs before setNotInteractable so the screen starts with empty fields where
        // only the search keys can be edited.
        clearAll();
        setNotInteractable();
        pnlError.SetActive(false);

        _currentEnter = 2;
        _tipoFormulario = "TipoNroDocumento";
        pnlIdentificacionCredencial.SetActive(false);
        pnlIdentificacionTipoNroDocumento.SetActive(true);
        txtDocumentoTipoNroDocumento.Select();
        txtDocumentoTipoNroDocumento.ActivateInputField();

        loadCombos();
    }

    /// <summary>
    /// Drops cached lists and Enter handling through clearMemory before swapping back to the caller
    /// screen.
    /// </summary>
    public void Back_click()
    {
        clearMemory();
        pnlActual.SetActive(false);
        pnlCaller.SetActive(true);
    }

    /// <summary>
    /// Switches to document mode without clearing anything, so data already loaded into both panels
    /// stays visible.
    /// </summary>
    public void TipoNroDocumento_click()
    {
        _currentEnter = 2;
        _tipoFormulario = "TipoNroDocumento";
        pnlIdentificacionCredencial.SetActive(false);
        pnlIdentificacionTipoNroDocumento.SetActive(true);
        txtDocumentoTipoNroDocumento.Select();
        txtDocumentoTipoNroDocumento.ActivateInputField();
    }

    /// <summary>
    /// Switches to credential mode and binds Enter to the credential search. Nothing is cleared.
    /// </summary>
    public void Credencial_click()
    {
        _currentEnter = 1;
        _tipoFormulario = "Credencial";
        pnlIdentificacionCredencial.SetActive(true);
        pnlIdentificacionTipoNroDocumento.SetActive(false);
        txtCredencialCredencial.Select();
        txtCredencialCredencial.ActivateInputField();
    }

    /// <summary>
    /// Posts a credential lookup only when the trimmed credential is not empty. The order number
    /// adds a path segment when present: credential "C" and order "N" give
    /// "/Afiliado/Credencial/C/NroOrden/N", and with no order the path ends after "C". The values
    /// go into the path as typed. Both requests finish in read_Ok, and no failure callback is
    /// passed.
    /// </summary>
    public void BuscarCredencial_click()
    {
        string credencial = txtCredencialCredencial.text.Trim();
        string nroOrden = txtNroOrdenCredencial.text.Trim();

        if (credencial != string.Empty)
        {
            if (nroOrden != string.Empty)
            {
                restAccess.POST("/Afiliado/Credencial/" + credencial + "/NroOrden/" + nroOrden, null, read_Ok, null);
            }
            else
            {
                restAccess.POST("/Afiliado/Credencial/" + credencial, null, read_Ok, null);
            }
        }
    }

    /// <summary>
    /// Returns early until tiposDocumentos_Ok has filled the list, because the dropdown value is
    /// used as an index into it.
    /// </summary>
    public void BuscarTipoNroDocumento_click()
    {
        if (_tiposDocumentosListResult == null || _tiposDocumentosListResult.tiposDocumentos == null || _tiposDocumentosListResult.tiposDocumentos.Count == 0)
        {
            return;
        }
        // The dropdown value is a position in the list. For example, a value of 2 selects the
        // third tipoDocumento, and its id goes into the path.
        string tipoDocumento = _tiposDocumentosListResult.tiposDocumentos[cboTipoDocumentoTipoNroDocumento.value].id.ToString().Trim();
        string numeroDocumento = txtDocumentoTipoNroDocumento.text.Trim();

        if (tipoDocumento != string.Empty && numeroDocumento != string.Empty)
        {
            restAccess.POST("/Afiliado/TipoDocumento/" + tipoDocumento + "/NumeroDocumento/" + numeroDocumento, null, read_Ok, null);
        }
    }

    /// <summary>
    /// getFieldsValues must run before validateFields because several checks read from _afiliado
    /// rather than from the controls.
    /// </summary>
    public void btnSiguiente_click()
    {
        getFieldsValues();
        if (validateFields())
        {
            // Stops Enter handling before posting, so further presses cannot send Siguiente again
            // while the request is pending.
            _isInCurrentForm = false;
            _currentEnter = -1;
            // Reached only after validateFields has rejected an unset obra social (-1), so the id
            // in the path comes from the picker.
            restAccess.POST("/ObraSocial/" + _afiliado.obraSocial.id, null, readOS_ok, null);
        }
    }

    /// <summary>
    /// Copies only the gravada flag from the obra social response into the afiliado built by
    /// getFieldsValues. The next screen must receive the afiliado and entidad before its EnterForm
    /// is called.
    /// </summary>
    private void readOS_ok(string results)
    {
        obraSocialResult _obraSocialResult = JsonConvert.DeserializeObject<obraSocialResult>(results);
        _afiliado.obraSocial.gravada = _obraSocialResult.obraSocial.gravada;

        pnlNext.setAfiliado(_afiliado);
        pnlNext.setEntidad(_idEntidad);
        pnlNext.EnterForm();
    }

    /// <summary>
    /// Clears everything but keeps the current mode, putting focus and Enter back on that mode's
    /// search field. loadCombos rebuilds the dropdowns, and because _id is now 0 no afiliado values
    /// are preselected.
    /// </summary>
    public void btnRestablecer_click()
    {
        clearAll();
        setNotInteractable();

        if (_tipoFormulario == "Credencial")
        {
            _currentEnter = 1;
            pnlIdentificacionCredencial.SetActive(true);
            pnlIdentificacionTipoNroDocumento.SetActive(false);
            txtCredencialCredencial.Select();
            txtCredencialCredencial.ActivateInputField();
        }
        else
        {
            _currentEnter = 2;
            pnlIdentificacionCredencial.SetActive(false);
            pnlIdentificacionTipoNroDocumento.SetActive(true);
            txtDocumentoTipoNroDocumento.Select();
            txtDocumentoTipoNroDocumento.ActivateInputField();
        }
        loadCombos();
    }
    /// <summary>
    /// Handles "create" after a failed search. It hides the message box, unlocks all fields for
    /// manual entry and binds Enter to Siguiente. _id was set to 0 by read_Ok, so the afiliado sent
    /// on has id 0.
    /// </summary>
    public void msgBoxCrear_click()
    {
        pnlMsgBox.SetActive(false);
        pnlSombra.SetActive(false);
        pnlMenuDisabled.SetActive(false);
        setInteractable();
        if (_tipoFormulario == "Credencial")
        {
            txtVigenciaDesdeCredencial.Select();
            txtVigenciaDesdeCredencial.ActivateInputField();
        }
        else
        {
            txtApellidoTipoNroDocumento.Select();
            txtApellidoTipoNroDocumento.ActivateInputField();
        }
        _currentEnter = 3;
    }

    /// <summary>
    /// Handles "retry" after a failed search. It hides the message box, locks the detail fields
    /// again and returns focus and Enter to the active mode's search key.
    /// </summary>
    public void msgBoxReintentar_click()
    {
        pnlMsgBox.SetActive(false);
        pnlSombra.SetActive(false);
        pnlMenuDisabled.SetActive(false);
        setNotInteractable();
        if (_tipoFormulario == "Credencial")
        {
            _currentEnter = 1;
            txtCredencialCredencial.Select();
            txtCredencialCredencial.ActivateInputField();
        }
        else
        {
            _currentEnter = 2;
            txtDocumentoTipoNroDocumento.Select();
            txtDocumentoTipoNroDocumento.ActivateInputField();
        }
    }

    /// <summary>
    /// Stores the entidad only; it is used when readOS_ok hands over to the next screen.
    /// </summary>
    public void setEntidad(int Entidad)
    {
        _idEntidad = Entidad;
    }
    #endregion Metodos

    #region Funciones

    /// <summary>
    /// Releases the cached lists and the last search result and turns off keyboard handling.
    /// Control contents and _afiliado are left as they are.
    /// </summary>
    public void clearMemory()
    {
        _provinciasListResult = null;
        _tiposDocumentosListResult = null;
        _afiliadoResult = null;
        _isInCurrentForm = false;
        _currentEnter = -1;
    }

    /// <summary>
    /// Reformats an 8-character entry into the dd/MM/yyyy form that getFieldsValues and
    /// validateFields parse: eight characters "ABCDEFGH" become "AB/CD/EFGH". Input of any other
    /// length is left as typed, so a value without leading zeros is kept and then fails the exact
    /// parse during validation.
    /// </summary>
    private void fechaNacimientoCredencialEndEdit()
    {
        string fecha = txtFechaNacimientoCredencial.text.Trim();
        if (fecha.Length == 8)
        {
            txtFechaNacimientoCredencial.text = fecha.Substring(0, 2) + "/" + fecha.Substring(2, 2) + "/" + fecha.Substring(4, 4);
        }
    }

    /// <summary>
    /// Same 8-character reformatting, applied to the birth date field of the document panel.
    /// </summary>
    private void fechaNacimientoTipoNroDocumentoEndEdit()
    {
        string fecha = txtFechaNacimientoTipoNroDocumento.text.Trim();
        if (fecha.Length == 8)
        {
            txtFechaNacimientoTipoNroDocumento.text = fecha.Substring(0, 2) + "/" + fecha.Substring(2, 2) + "/" + fecha.Substring(4, 4);
        }
    }

    /// <summary>
    /// Same reformatting for the credential panel's Desde validity field.
    /// </summary>
    private void fechaVigenciaDesdeCredencialEndEdit()
    {
        string fecha = txtVigenciaDesdeCredencial.text.Trim();
        if (fecha.Length == 8)
        {
            txtVigenciaDesdeCredencial.text = fecha.Substring(0, 2) + "/" + fecha.Substring(2, 2) + "/" + fecha.Substring(4, 4);
        }
    }

    /// <summary>
    /// Same reformatting for the document panel's Desde validity field.
    /// </summary>
    private void fechaVigenciaDesdeTipoNroDocumentoEndEdit()
    {
        string fecha = txtVigenciaDesdeTipoNroDocumento.text.Trim();
        if (fecha.Length == 8)
        {
            txtVigenciaDesdeTipoNroDocumento.text = fecha.Substring(0, 2) + "/" + fecha.Substring(2, 2) + "/" + fecha.Substring(4, 4);
        }
    }

    /// <summary>
    /// Same reformatting for the credential panel's Hasta validity field.
    /// </summary>
    private void fechaVigenciaHastaCredencialEndEdit()
    {
        string fecha = txtVigenciaHastaCredencial.text.Trim();
        if (fecha.Length == 8)
        {
            txtVigenciaHastaCredencial.text = fecha.Substring(0, 2) + "/" + fecha.Substring(2, 2) + "/" + fecha.Substring(4, 4);
        }
    }

    /// <summary>
    /// Same reformatting for the document panel's Hasta validity field.
    /// </summary>
    private void fechaVigenciaHastaTipoNroDocumentoEndEdit()
    {
        string fecha = txtVigenciaHastaTipoNroDocumento.text.Trim();
        if (fecha.Length == 8)
        {
            txtVigenciaHastaTipoNroDocumento.text = fecha.Substring(0, 2) + "/" + fecha.Substring(2, 2) + "/" + fecha.Substring(4, 4);
        }
    }

    /// <summary>
    /// Copies the active panel's controls into _afiliado; the other panel's controls are not read.
    /// It needs the provincia and tipos-documento lists to be loaded, because the dropdown values
    /// are used as indexes into them.
    /// </summary>
    private void getFieldsValues()
    {
        if (_tipoFormulario == "Credencial")
        {
            // _id is 0 for an afiliado entered after a failed search, and the found id otherwise.
            _afiliado.id = _id;
            _afiliado.apellido = txtApellidoCredencial.text;
            _afiliado.nombre = txtNombreCredencial.text;
            _afiliado.direccion = txtDireccionCredencial.text;
            _afiliado.codigoPostal = txtCodigoPostalCredencial.text;
            _afiliado.ciudad = txtCiudadCredencial.text;
            _afiliado.telefono = txtTelefonoCredencial.text;
            _afiliado.email = txtEmailCredencial.text;
            _afiliado.cuil = txtCuitCredencial.text;
            // The CSC input is located by child name on the credential panel; the document panel
            // uses "txtCSC".
            _afiliado.csc = pnlIdentificacionCredencial.transform.Find("txtCSC2").GetComponent<InputField>().text;
            // The initial value is only a placeholder for the out parameter. When a parse fails,
            // the matching _afiliado field is left unchanged, so it keeps its earlier value.
            DateTime fecha = DateTime.Now;
            // Converts the on-screen dd/MM/yyyy into yyyy-MM-dd for the afiliado, the reverse of
            // what read_Ok does. For example, "DD/MM/YYYY" is stored as "YYYY-MM-DD".
            if (DateTime.TryParseExact(txtFechaNacimientoCredencial.text, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out fecha)) { _afiliado.fechaNacimiento = fecha.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture); }
            if (DateTime.TryParseExact(txtVigenciaDesdeCredencial.text, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out fecha)) { _afiliado.vigenciaDesde = fecha.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture); }
            if (DateTime.TryParseExact(txtVigenciaHastaCredencial.text, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out fecha)) { _afiliado.vigenciaHasta = fecha.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture); }
            _afiliado.numeroDocumento = txtDocumentoCredencial.text;
            _afiliado.credencial = txtCredencialCredencial.text;
            _afiliado.nroOrden = txtNroOrdenCredencial.text;
            // Every afiliado sent on from this screen is marked active.
            _afiliado.activo = true;

            // A picker id of -1 means nothing is selected, and then an empty obraSocial replaces
            // the previous one. Otherwise a new object carries the picked id and text.
            if (uiddObraSocialCredencial.getId() != -1) { _afiliado.obraSocial = new obraSocial(); _afiliado.obraSocial.id = uiddObraSocialCredencial.getId(); _afiliado.obraSocial.nombre = uiddObraSocialCredencial.getText(); } else { _afiliado.obraSocial = new obraSocial(); }
            if (uiddPlanCredencial.getId() != -1) { _afiliado.planObraSocial = new planObraSocial(); _afiliado.planObraSocial.id = uiddPlanCredencial.getId(); _afiliado.planObraSocial.nombrePlan = uiddPlanCredencial.getText(); } else { _afiliado.planObraSocial = new planObraSocial(); }
            // The provincia object is taken straight from the cached list at the dropdown's
            // position. If the list is empty, an empty provincia is used instead.
            if (_provinciasListResult.provincias.Count > 0 && _provinciasListResult.provincias.Count >= cboProvinciaCredencial.value) { _afiliado.provincia = _provinciasListResult.provincias[cboProvinciaCredencial.value]; } else { _afiliado.provincia = new provincia(); }
            if (_tiposDocumentosListResult.tiposDocumentos.Count > 0 && _tiposDocumentosListResult.tiposDocumentos.Count >= cboTipoDocumentoCredencial.value) { _afiliado.tipoDocumento = _tiposDocumentosListResult.tiposDocumentos[cboTipoDocumentoCredencial.value]; } else { _afiliado.tipoDocumento = new tipoDocumento(); }

            // Dropdown index 0 maps to 'M' and any other index to 'F', matching the option order
            // built in provincias_Ok.
            if (cboSexoCredencial.value == 0) { _afiliado.sexo = 'M'; } else { _afiliado.sexo = 'F'; }
        }
        else
        {
            // Mirror of the credential branch above, reading the document panel's controls and its
            // "txtCSC" input.
            _afiliado.id = _id;
            _afiliado.apellido = txtApellidoTipoNroDocumento.text;
            _afiliado.nombre = txtNombreTipoNroDocumento.text;
            _afiliado.direccion = txtDireccionTipoNroDocumento.text;
            _afiliado.codigoPostal = txtCodigoPostalTipoNroDocumento.text;
            _afiliado.ciudad = txtCiudadTipoNroDocumento.text;
            _afiliado.telefono = txtTelefonoTipoNroDocumento.text;
            _afiliado.email = txtEmailTipoNroDocumento.text;
            _afiliado.cuil = txtCuitTipoNroDocumento.text;
            _afiliado.csc = pnlIdentificacionTipoNroDocumento.transform.Find("txtCSC").GetComponent<InputField>().text;
            DateTime fecha = DateTime.Now;
            if (DateTime.TryParseExact(txtFechaNacimientoTipoNroDocumento.text, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out fecha)) { _afiliado.fechaNacimiento = fecha.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture); }
            _afiliado.numeroDocumento = txtDocumentoTipoNroDocumento.text;
            _afiliado.credencial = txtCredencialTipoNroDocumento.text;
            _afiliado.nroOrden = txtNroOrdenTipoNroDocumento.text;
            if (DateTime.TryParseExact(txtVigenciaDesdeTipoNroDocumento.text, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out fecha)) { _afiliado.vigenciaDesde = fecha.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture); }
            if (DateTime.TryParseExact(txtVigenciaHastaTipoNroDocumento.text, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out fecha)) { _afiliado.vigenciaHasta = fecha.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture); }
            _afiliado.activo = true;

            if (uiddObraSocialTipoNroDocumento.getId() != -1) { _afiliado.obraSocial = new obraSocial(); _afiliado.obraSocial.id = uiddObraSocialTipoNroDocumento.getId(); _afiliado.obraSocial.nombre = uiddObraSocialTipoNroDocumento.getText(); } else { _afiliado.obraSocial = new obraSocial(); }
            if (uiddPlanTipoNroDocumento.getId() != -1) { _afiliado.planObraSocial = new planObraSocial(); _afiliado.planObraSocial.id = uiddPlanTipoNroDocumento.getId(); _afiliado.planObraSocial.nombrePlan = uiddPlanTipoNroDocumento.getText(); } else { _afiliado.planObraSocial = new planObraSocial(); }
            if (_provinciasListResult.provincias.Count > 0 && _provinciasListResult.provincias.Count >= cboProvinciaTipoNroDocumento.value) { _afiliado.provincia = _provinciasListResult.provincias[cboProvinciaTipoNroDocumento.value]; } else { _afiliado.provincia = new provincia(); }
            if (_tiposDocumentosListResult.tiposDocumentos.Count > 0 && _tiposDocumentosListResult.tiposDocumentos.Count >= cboTipoDocumentoTipoNroDocumento.value) { _afiliado.tipoDocumento = _tiposDocumentosListResult.tiposDocumentos[cboTipoDocumentoTipoNroDocumento.value]; } else { _afiliado.tipoDocumento = new tipoDocumento(); }

            if (cboSexoTipoNroDocumento.value == 0) { _afiliado.sexo = 'M'; } else { _afiliado.sexo = 'F'; }
        }
    }

    /// <summary>
    /// Checks the active panel. Each rule colors its label red or black and clears the result
    /// without stopping, so all bad fields are marked in one pass. Apellido, nombre, credencial and
    /// documento are read from _afiliado, while the dates and pickers are read from the controls.
    /// Returns true only if every rule passes, and shows or hides the error banner to match.
    /// </summary>
    private bool validateFields()
    {
        bool returnvalue = true;
        if (_tipoFormulario == "Credencial")
        {
            if (_afiliado.apellido == string.Empty) { lblApellidoCredencial.color = Color.red; returnvalue = false; } else { lblApellidoCredencial.color = Color.black; }
            if (_afiliado.nombre == string.Empty) { lblNombreCredencial.color = Color.red; returnvalue = false; } else { lblNombreCredencial.color = Color.black; }
            if (_afiliado.credencial == string.Empty) { lblCredencialCredencial.color = Color.red; returnvalue = false; } else { lblCredencialCredencial.color = Color.black; }
            if (_afiliado.numeroDocumento == string.Empty) { lblDocumentoCredencial.color = Color.red; returnvalue = false; } else { lblDocumentoCredencial.color = Color.black; }
            // The CSC is required only when obra social id 155 is picked. Both "000" (the
            // placeholder filled in when the afiliado has no CSC) and an empty value are rejected.
            if (uiddObraSocialCredencial.getId() == 155)
            {
                if (_afiliado.csc == "000" || _afiliado.csc == string.Empty) { pnlIdentificacionCredencial.transform.Find("lblCsc").GetComponent<Text>().color = Color.red; returnvalue = false; } else { pnlIdentificacionCredencial.transform.Find("lblCsc").GetComponent<Text>().color = Color.black; }
            }

            DateTime returnFecha;
            bool returnResult = false;
            // A birth date is required and must be exactly dd/MM/yyyy; for example, a day without
            // a leading zero fails.
            returnResult = DateTime.TryParseExact(txtFechaNacimientoCredencial.text, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out returnFecha);
            if (returnResult == false) { lblFechaNacimientoCredencial.color = Color.red; returnvalue = false; } else { lblFechaNacimientoCredencial.color = Color.black; }
            // Desde is optional. When it is filled in, it must parse and must not be later than
            // the current moment.
            if (txtVigenciaDesdeCredencial.text != string.Empty)
            {
                returnResult = DateTime.TryParseExact(txtVigenciaDesdeCredencial.text, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out returnFecha);
                if (returnResult == false) { lblVigenciaDesdeCredencial.color = Color.red; returnvalue = false; }
                else if (returnFecha > DateTime.Now) { lblVigenciaDesdeCredencial.color = Color.red; returnvalue = false; }
                else { lblVigenciaDesdeCredencial.color = Color.black; }
            }
            // Hasta is required and must not be earlier than DateTime.Now. A parsed date has a
            // midnight time, so a Hasta equal to today's date counts as earlier once the day has
            // started and is marked red.
            returnResult = DateTime.TryParseExact(txtVigenciaHastaCredencial.text, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out returnFecha);
            if (returnResult == false) { lblVigenciaHastaCredencial.color = Color.red; returnvalue = false; }
            else if (returnFecha >= DateTime.Now) { lblVigenciaHastaCredencial.color = Color.black; }
            else { lblVigenciaHastaCredencial.color = Color.red; returnvalue = false; }
            // Both the obra social and the plan must be picked, that is, have an id other than -1.
            if (uiddObraSocialCredencial.getId() == -1) { lblCboObrasSocialesCredencial.color = Color.red; returnvalue = false; } else { lblCboObrasSocialesCredencial.color = Color.black; }
            if (uiddPlanCredencial.getId() == -1) { lblCboPlanObraSocialCredencial.color = Color.red; returnvalue = false; } else { lblCboPlanObraSocialCredencial.color = Color.black; }
        }
        else
        {
            // Same rules as the credential branch, applied to the document panel's labels and
            // controls.
            if (_afiliado.apellido == string.Empty) { lblApellidoTipoNroDocumento.color = Color.red; returnvalue = false; } else { lblApellidoTipoNroDocumento.color = Color.black; }
            if (_afiliado.nombre == string.Empty) { lblNombreTipoNroDocumento.color = Color.red; returnvalue = false; } else { lblNombreTipoNroDocumento.color = Color.black; }
            if (_afiliado.credencial == string.Empty) { lblCredencialTipoNroDocumento.color = Color.red; returnvalue = false; } else { lblCredencialTipoNroDocumento.color = Color.black; }
            if (_afiliado.numeroDocumento == string.Empty) { lblDocumentoTipoNroDocumento.color = Color.red; returnvalue = false; } else { lblDocumentoTipoNroDocumento.color = Color.black; }
            if (uiddObraSocialTipoNroDocumento.getId() == 155)
            {
                if (_afiliado.csc == "000" || _afiliado.csc == string.Empty) { pnlIdentificacionTipoNroDocumento.transform.Find("lblCsc").GetComponent<Text>().color = Color.red; returnvalue = false; } else { pnlIdentificacionTipoNroDocumento.transform.Find("lblCsc").GetComponent<Text>().color = Color.black; }
            }

            DateTime returnFecha;
            bool returnResult = false;
            returnResult = DateTime.TryParseExact(txtFechaNacimientoTipoNroDocumento.text, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out returnFecha);
            if (returnResult == false) { lblFechaNacimientoTipoNroDocumento.color = Color.red; returnvalue = false; } else { lblFechaNacimientoTipoNroDocumento.color = Color.black; }
            if (txtVigenciaDesdeTipoNroDocumento.text != string.Empty)
            {
                returnResult = DateTime.TryParseExact(txtVigenciaDesdeTipoNroDocumento.text, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out returnFecha);
                if (returnResult == false) { lblVigenciaDesdeTipoNroDocumento.color = Color.red; returnvalue = false; }
                else if (returnFecha > DateTime.Now) { lblVigenciaDesdeTipoNroDocumento.color = Color.red; returnvalue = false; }
                else { lblVigenciaDesdeTipoNroDocumento.color = Color.black; }
            }
            returnResult = DateTime.TryParseExact(txtVigenciaHastaTipoNroDocumento.text, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out returnFecha);
            if (returnResult == false) { lblVigenciaHastaTipoNroDocumento.color = Color.red; returnvalue = false; }
            else if (returnFecha >= DateTime.Now) { lblVigenciaHastaTipoNroDocumento.color = Color.black; }
            else { lblVigenciaHastaTipoNroDocumento.color = Color.red; returnvalue = false; }
            if (uiddObraSocialTipoNroDocumento.getId() == -1) { lblCboObrasSocialesTipoNroDocumento.color = Color.red; returnvalue = false; } else { lblCboObrasSocialesTipoNroDocumento.color = Color.black; }
            if (uiddPlanTipoNroDocumento.getId() == -1) { lblCboPlanObraSocialTipoNroDocumento.color = Color.red; returnvalue = false; } else { lblCboPlanObraSocialTipoNroDocumento.color = Color.black; }
        }

        // A single generic message is shown; the specific fields are identified only by their red
        // labels.
        if (returnvalue == false)
        {
            txtError.text = "Revise los campos indicados en rojo";
            pnlError.SetActive(true);
        }
        else
        {
            pnlError.SetActive(false);
        }

        return returnvalue;
    }

    /// <summary>
    /// Resets the screen for a new search. It registers this script as the menu's current script,
    /// gives _afiliado empty nested objects so later reads of obraSocial, provincia and so on have
    /// an object to work with, resets labels and texts, and forgets the found id.
    /// </summary>
    private void clearAll()
    {
        #region Comienzo tilde menu
        menuControl menuControl = GameObject.Find("MainScreen").GetComponent<menuControl>();
        menuControl._scriptActual = this;
        #endregion Comienzo tilde menu
        pnlError.SetActive(false);
        _afiliado = new afiliado();
        _afiliado.provincia = new provincia();
        _afiliado.tipoDocumento = new tipoDocumento();
        _afiliado.obraSocial = new obraSocial();
        _afiliado.planObraSocial = new planObraSocial();
        setControlsBlack();
        setControlsEmpty();
        _id = 0;
    }

    /// <summary>
    /// Unlocks every field on both panels, including the search keys. The CSC inputs are not
    /// touched here; obraSocialChanged and read_Ok control them.
    /// </summary>
    private void setInteractable()
    {
        txtCredencialCredencial.interactable = true;
        txtNroOrdenCredencial.interactable = true;
        txtVigenciaDesdeCredencial.interactable = true;
        txtVigenciaHastaCredencial.interactable = true;
        txtApellidoCredencial.interactable = true;
        txtNombreCredencial.interactable = true;
        cboSexoCredencial.interactable = true;
        txtDireccionCredencial.interactable = true;
        txtCodigoPostalCredencial.interactable = true;
        txtCiudadCredencial.interactable = true;
        cboProvinciaCredencial.interactable = true;
        txtTelefonoCredencial.interactable = true;
        txtEmailCredencial.interactable = true;
        txtCuitCredencial.interactable = true;
        txtFechaNacimientoCredencial.interactable = true;
        cboTipoDocumentoCredencial.interactable = true;
        txtDocumentoCredencial.interactable = true;
        uiddObraSocialCredencial.setInteractable();
        uiddPlanCredencial.setInteractable();

        cboTipoDocumentoTipoNroDocumento.interactable = true;
        txtDocumentoTipoNroDocumento.interactable = true;
        txtApellidoTipoNroDocumento.interactable = true;
        txtNombreTipoNroDocumento.interactable = true;
        cboSexoTipoNroDocumento.interactable = true;
        txtDireccionTipoNroDocumento.interactable = true;
        txtCodigoPostalTipoNroDocumento.interactable = true;
        txtCiudadTipoNroDocumento.interactable = true;
        cboProvinciaTipoNroDocumento.interactable = true;
        txtTelefonoTipoNroDocumento.interactable = true;
        txtEmailTipoNroDocumento.interactable = true;
        txtCuitTipoNroDocumento.interactable = true;
        txtFechaNacimientoTipoNroDocumento.interactable = true;
        txtCredencialTipoNroDocumento.interactable = true;
        txtNroOrdenTipoNroDocumento.interactable = true;
        txtVigenciaDesdeTipoNroDocumento.interactable = true;
        txtVigenciaHastaTipoNroDocumento.interactable = true;
        uiddObraSocialTipoNroDocumento.setInteractable();
        uiddPlanTipoNroDocumento.setInteractable();
    }

    /// <summary>
    /// Leaves the search keys editable (credencial and order number on one panel, tipo and número
    /// de documento on the other) and locks everything else. Detail data can therefore only be
    /// edited after a search.
    /// </summary>
    private void setNotInteractable()
    {
        txtCredencialCredencial.interactable = true;
        txtNroOrdenCredencial.interactable = true;
        txtVigenciaDesdeCredencial.interactable = false;
        txtVigenciaHastaCredencial.interactable = false;
        txtApellidoCredencial.interactable = false;
        txtNombreCredencial.interactable = false;
        cboSexoCredencial.interactable = false;
        txtDireccionCredencial.interactable = false;
        txtCodigoPostalCredencial.interactable = false;
        txtCiudadCredencial.interactable = false;
        cboProvinciaCredencial.interactable = false;
        txtTelefonoCredencial.interactable = false;
        txtEmailCredencial.interactable = false;
        txtCuitCredencial.interactable = false;
        txtFechaNacimientoCredencial.interactable = false;
        cboTipoDocumentoCredencial.interactable = false;
        txtDocumentoCredencial.interactable = false;
        uiddObraSocialCredencial.setNotInteractable();
        uiddPlanCredencial.setNotInteractable();

        cboTipoDocumentoTipoNroDocumento.interactable = true;
        txtDocumentoTipoNroDocumento.interactable = true;
        txtApellidoTipoNroDocumento.interactable = false;
        txtNombreTipoNroDocumento.interactable = false;
        cboSexoTipoNroDocumento.interactable = false;
        txtDireccionTipoNroDocumento.interactable = false;
        txtCodigoPostalTipoNroDocumento.interactable = false;
        txtCiudadTipoNroDocumento.interactable = false;
        cboProvinciaTipoNroDocumento.interactable = false;
        txtTelefonoTipoNroDocumento.interactable = false;
        txtEmailTipoNroDocumento.interactable = false;
        txtCuitTipoNroDocumento.interactable = false;
        txtFechaNacimientoTipoNroDocumento.interactable = false;
        txtCredencialTipoNroDocumento.interactable = false;
        txtNroOrdenTipoNroDocumento.interactable = false;
        txtVigenciaDesdeTipoNroDocumento.interactable = false;
        txtVigenciaHastaTipoNroDocumento.interactable = false;
        uiddObraSocialTipoNroDocumento.setNotInteractable();
        uiddPlanTipoNroDocumento.setNotInteractable();
    }

    /// <summary>
    /// Starts a two-step chain: provincias_Ok rebuilds the provincia and sexo dropdowns and then
    /// requests the tipos de documento, and tiposDocumentos_Ok finishes the setup. The Debug lines
    /// log timing only.
    /// </summary>
    private void loadCombos()
    {
        Debug.Log("Inicio Provincias " + DateTime.Now.ToString("ss:fffff"));
        restAccess.POST("/Provincias", null, provincias_Ok, null);
    }

    /// <summary>
    /// Resets every validation label on both panels to black, including labels validateFields never
    /// colors.
    /// </summary>
    private void setControlsBlack()
    {
        lblCredencialCredencial.color = Color.black;
        lblNroOrdenCredencial.color = Color.black;
        lblVigenciaDesdeCredencial.color = Color.black;
        lblVigenciaHastaCredencial.color = Color.black;
        lblApellidoCredencial.color = Color.black;
        lblNombreCredencial.color = Color.black;
        lblDireccionCredencial.color = Color.black;
        lblCodigoPostalCredencial.color = Color.black;
        lblCiudadCredencial.color = Color.black;
        lblTelefonoCredencial.color = Color.black;
        lblEmailCredencial.color = Color.black;
        lblCuitCredencial.color = Color.black;
        lblFechaNacimientoCredencial.color = Color.black;
        lblDocumentoCredencial.color = Color.black;
        lblCboObrasSocialesCredencial.color = Color.black;
        lblCboPlanObraSocialCredencial.color = Color.black;

        lblDocumentoTipoNroDocumento.color = Color.black;
        lblApellidoTipoNroDocumento.color = Color.black;
        lblNombreTipoNroDocumento.color = Color.black;
        lblDireccionTipoNroDocumento.color = Color.black;
        lblCodigoPostalTipoNroDocumento.color = Color.black;
        lblCiudadTipoNroDocumento.color = Color.black;
        lblTelefonoTipoNroDocumento.color = Color.black;
        lblEmailTipoNroDocumento.color = Color.black;
        lblCuitTipoNroDocumento.color = Color.black;
        lblFechaNacimientoTipoNroDocumento.color = Color.black;
        lblCredencialTipoNroDocumento.color = Color.black;
        lblNroOrdenTipoNroDocumento.color = Color.black;
        lblVigenciaDesdeTipoNroDocumento.color = Color.black;
        lblVigenciaHastaTipoNroDocumento.color = Color.black;
        lblCboObrasSocialesTipoNroDocumento.color = Color.black;
        lblCboPlanObraSocialTipoNroDocumento.color = Color.black;
    }

    /// <summary>
    /// Empties the text fields and both pickers on both panels, with -1 meaning no selection, and
    /// clears and locks the CSC inputs. The provincia, sexo and tipo-documento dropdown values are
    /// not changed here.
    /// </summary>
    private void setControlsEmpty()
    {
        txtCredencialCredencial.text = string.Empty;
        txtNroOrdenCredencial.text = string.Empty;
        txtVigenciaDesdeCredencial.text = string.Empty;
        txtVigenciaHastaCredencial.text = string.Empty;
        txtApellidoCredencial.text = string.Empty;
        txtNombreCredencial.text = string.Empty;
        txtDireccionCredencial.text = string.Empty;
        txtCodigoPostalCredencial.text = string.Empty;
        txtCiudadCredencial.text = string.Empty;
        txtTelefonoCredencial.text = string.Empty;
        txtEmailCredencial.text = string.Empty;
        txtCuitCredencial.text = string.Empty;
        txtFechaNacimientoCredencial.text = string.Empty;
        txtDocumentoCredencial.text = string.Empty;
        uiddObraSocialCredencial.setText(string.Empty);
        uiddPlanCredencial.setText(string.Empty);
        uiddObraSocialCredencial.setId(-1);
        uiddPlanCredencial.setId(-1);

        txtDocumentoTipoNroDocumento.text = string.Empty;
        txtApellidoTipoNroDocumento.text = string.Empty;
        txtNombreTipoNroDocumento.text = string.Empty;
        txtDireccionTipoNroDocumento.text = string.Empty;
        txtCodigoPostalTipoNroDocumento.text = string.Empty;
        txtCiudadTipoNroDocumento.text = string.Empty;
        txtTelefonoTipoNroDocumento.text = string.Empty;
        txtEmailTipoNroDocumento.text = string.Empty;
        txtCuitTipoNroDocumento.text = string.Empty;
        txtFechaNacimientoTipoNroDocumento.text = string.Empty;
        txtCredencialTipoNroDocumento.text = string.Empty;
        txtNroOrdenTipoNroDocumento.text = string.Empty;
        txtVigenciaDesdeTipoNroDocumento.text = string.Empty;
        txtVigenciaHastaTipoNroDocumento.text = string.Empty;
        uiddObraSocialTipoNroDocumento.setText(string.Empty);
        uiddObraSocialTipoNroDocumento.setId(-1);
        uiddPlanTipoNroDocumento.setText(string.Empty);
        uiddPlanTipoNroDocumento.setId(-1);
        pnlIdentificacionTipoNroDocumento.transform.Find("txtCSC").GetComponent<InputField>().text = string.Empty;
        pnlIdentificacionTipoNroDocumento.transform.Find("txtCSC").GetComponent<InputField>().interactable = false;
        pnlIdentificacionCredencial.transform.Find("txtCSC2").GetComponent<InputField>().text = string.Empty;
        pnlIdentificacionCredencial.transform.Find("txtCSC2").GetComponent<InputField>().interactable = false;
    }
    #endregion Funciones

    #region Utilidades
    /// <summary>
    /// Runs whenever either obra social picker changes; -1 (no selection) is ignored. Otherwise
    /// both plan pickers are retargeted at the new obra social's plans and their selection is
    /// reset, so a plan from the previous obra social cannot remain selected.
    /// </summary>
    private void obraSocialChanged(int id)
    {
        Debug.Log(id);
        if (id != -1)
        {
            uiddPlanCredencial.serviceURI = "/PlanesObrasSociales/ObraSocial/" + id.ToString();
            uiddPlanTipoNroDocumento.serviceURI = "/PlanesObrasSociales/ObraSocial/" + id.ToString();
            uiddPlanCredencial.setText(string.Empty);
            uiddPlanTipoNroDocumento.setText(string.Empty);
            uiddPlanCredencial.setId(-1);
            uiddPlanTipoNroDocumento.setId(-1);

            // Id 155 unlocks the CSC input on whichever identification panel is showing and
            // prefills it with the last search's CSC, or "000" when that value is null. This step
            // reads _afiliadoResult, so it depends on a search having been made.
            if (id == 155)
            {
                if (pnlIdentificacionCredencial.active)
                {
                    pnlIdentificacionCredencial.transform.Find("txtCSC2").GetComponent<InputField>().text = _afiliadoResult.afiliado.csc == null ? "000" : _afiliadoResult.afiliado.csc;
                    pnlIdentificacionCredencial.transform.Find("txtCSC2").GetComponent<InputField>().interactable = true;
                }
                else
                {
                    pnlIdentificacionTipoNroDocumento.transform.Find("txtCSC").GetComponent<InputField>().text = _afiliadoResult.afiliado.csc == null ? "000" : _afiliadoResult.afiliado.csc;
                    pnlIdentificacionTipoNroDocumento.transform.Find("txtCSC").GetComponent<InputField>().interactable = true;
                }
            }
            else
            {
                // For any other obra social, the visible panel's CSC is cleared and locked.
                if (pnlIdentificacionCredencial.active)
                {
                    pnlIdentificacionCredencial.transform.Find("txtCSC2").GetComponent<InputField>().text = string.Empty;
                    pnlIdentificacionCredencial.transform.Find("txtCSC2").GetComponent<InputField>().interactable = false;
                }
                else
                {
                    pnlIdentificacionTipoNroDocumento.transform.Find("txtCSC").GetComponent<InputField>().text = string.Empty;
                    pnlIdentificacionTipoNroDocumento.transform.Find("txtCSC").GetComponent<InputField>().interactable = false;
                }
            }
        }
    }

    /// <summary>
    /// Handles both search routes. An ErrorCode of 0 means the request worked, and then an afiliado
    /// id of 0 means nobody matched. A found afiliado is copied into both panels; a miss leads to
    /// the create-or-retry message box; any other ErrorCode shows the server message.
    /// </summary>
    private void read_Ok(string results)
    {
        _afiliadoResult = JsonConvert.DeserializeObject<afiliadoResult>(results);
        if (_afiliadoResult.ErrorCode == 0)
        {
            _id = 0;
            if (_afiliadoResult.afiliado.id != 0)
            {
                _id = _afiliadoResult.afiliado.id;
                // Writes the stored credential and order number back, so a document search also
                // fills the credential panel's keys.
                txtCredencialCredencial.text = _afiliadoResult.afiliado.credencial;
                txtNroOrdenCredencial.text = _afiliadoResult.afiliado.nroOrden;
                // Here the CSC input is chosen by comparing the obra social name with one fixed
                // name, while obraSocialChanged and validateFields use id 155. Either way only the
                // visible panel's CSC field is changed.
                if (_afiliadoResult.afiliado.obraSocial.nombre == "OSDE")
                {
                    if (pnlIdentificacionCredencial.active)
                    {
                        pnlIdentificacionCredencial.transform.Find("txtCSC2").GetComponent<InputField>().text = _afiliadoResult.afiliado.csc == null ? "000" : _afiliadoResult.afiliado.csc;
                        pnlIdentificacionCredencial.transform.Find("txtCSC2").GetComponent<InputField>().interactable = true;
                    }
                    else
                    {
                        pnlIdentificacionTipoNroDocumento.transform.Find("txtCSC").GetComponent<InputField>().text = _afiliadoResult.afiliado.csc == null ? "000" : _afiliadoResult.afiliado.csc;
                        pnlIdentificacionTipoNroDocumento.transform.Find("txtCSC").GetComponent<InputField>().interactable = true;
                    }
                }
                else
                {
                    if (pnlIdentificacionCredencial.active)
                    {
                        pnlIdentificacionCredencial.transform.Find("txtCSC2").GetComponent<InputField>().text = string.Empty;
                        pnlIdentificacionCredencial.transform.Find("txtCSC2").GetComponent<InputField>().interactable = false;
                    }
                    else
                    {
                        pnlIdentificacionTipoNroDocumento.transform.Find("txtCSC").GetComponent<InputField>().text = string.Empty;
                        pnlIdentificacionTipoNroDocumento.transform.Find("txtCSC").GetComponent<InputField>().interactable = false;
                    }
                }                

                // Backend dates arrive as yyyy-MM-dd and are shown as dd/MM/yyyy. An empty string
                // clears the field, and ParseExact throws for any other format.
                if (_afiliadoResult.afiliado.vigenciaDesde != string.Empty)
                {
                    DateTime fecVigenciaDesde = DateTime.ParseExact(_afiliadoResult.afiliado.vigenciaDesde, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    txtVigenciaDesdeCredencial.text = fecVigenciaDesde.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                }
                else
                {
                    txtVigenciaDesdeCredencial.text = string.Empty;
                }

                if (_afiliadoResult.afiliado.vigenciaHasta != string.Empty)
                {
                    DateTime fecVigenciaHasta = DateTime.ParseExact(_afiliadoResult.afiliado.vigenciaHasta, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    txtVigenciaHastaCredencial.text = fecVigenciaHasta.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                }
                else
                {
                    txtVigenciaHastaCredencial.text = string.Empty;
                }
                txtApellidoCredencial.text = _afiliadoResult.afiliado.apellido;
                txtNombreCredencial.text = _afiliadoResult.afiliado.nombre;
                txtDireccionCredencial.text = _afiliadoResult.afiliado.direccion;
                txtCodigoPostalCredencial.text = _afiliadoResult.afiliado.codigoPostal;
                txtCiudadCredencial.text = _afiliadoResult.afiliado.ciudad;
                txtTelefonoCredencial.text = _afiliadoResult.afiliado.telefono;
                txtEmailCredencial.text = _afiliadoResult.afiliado.email;
                txtCuitCredencial.text = _afiliadoResult.afiliado.cuil;
                if (_afiliadoResult.afiliado.fechaNacimiento != string.Empty)
                {
                    DateTime fecFechaNacimiento = DateTime.ParseExact(_afiliadoResult.afiliado.fechaNacimiento, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    txtFechaNacimientoCredencial.text = fecFechaNacimiento.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                }
                else
                {
                    txtFechaNacimientoCredencial.text = string.Empty;
                }
                txtDocumentoCredencial.text = _afiliadoResult.afiliado.numeroDocumento;
                // The document panel receives the same data as the credential panel, so switching
                // modes after a search shows the same afiliado.
                txtDocumentoTipoNroDocumento.text = _afiliadoResult.afiliado.numeroDocumento;
                txtApellidoTipoNroDocumento.text = _afiliadoResult.afiliado.apellido;
                txtNombreTipoNroDocumento.text = _afiliadoResult.afiliado.nombre;
                txtDireccionTipoNroDocumento.text = _afiliadoResult.afiliado.direccion;
                txtCodigoPostalTipoNroDocumento.text = _afiliadoResult.afiliado.codigoPostal;
                txtCiudadTipoNroDocumento.text = _afiliadoResult.afiliado.ciudad;
                txtTelefonoTipoNroDocumento.text = _afiliadoResult.afiliado.telefono;
                txtEmailTipoNroDocumento.text = _afiliadoResult.afiliado.email;
                txtCuitTipoNroDocumento.text = _afiliadoResult.afiliado.cuil;
                if (_afiliadoResult.afiliado.fechaNacimiento != string.Empty)
                {
                    DateTime fecFechaNacimiento = DateTime.ParseExact(_afiliadoResult.afiliado.fechaNacimiento, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    txtFechaNacimientoTipoNroDocumento.text = fecFechaNacimiento.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                }
                else
                {
                    txtFechaNacimientoTipoNroDocumento.text = string.Empty;
                }
                txtCredencialTipoNroDocumento.text = _afiliadoResult.afiliado.credencial;
                txtNroOrdenTipoNroDocumento.text = _afiliadoResult.afiliado.nroOrden;
                if (_afiliadoResult.afiliado.vigenciaDesde != string.Empty)
                {
                    DateTime fecVigenciaDesde = DateTime.ParseExact(_afiliadoResult.afiliado.vigenciaDesde, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    txtVigenciaDesdeTipoNroDocumento.text = fecVigenciaDesde.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                }
                else
                {
                    txtVigenciaDesdeTipoNroDocumento.text = string.Empty;
                }
                if (_afiliadoResult.afiliado.vigenciaHasta != string.Empty)
                {
                    DateTime fecVigenciaHasta = DateTime.ParseExact(_afiliadoResult.afiliado.vigenciaHasta, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    txtVigenciaHastaTipoNroDocumento.text = fecVigenciaHasta.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                }
                else
                {
                    txtVigenciaHastaTipoNroDocumento.text = string.Empty;
                }
                // The pickers get their text and id directly. validateFields checks the id, and
                // getFieldsValues reads both the id and the text.
                uiddObraSocialCredencial.setText(_afiliadoResult.afiliado.obraSocial.nombre);
                uiddObraSocialCredencial.setId(_afiliadoResult.afiliado.obraSocial.id);
                uiddPlanCredencial.setText(_afiliadoResult.afiliado.planObraSocial.nombrePlan);
                uiddPlanCredencial.setId(_afiliadoResult.afiliado.planObraSocial.id);
                uiddObraSocialTipoNroDocumento.setText(_afiliadoResult.afiliado.obraSocial.nombre);
                uiddObraSocialTipoNroDocumento.setId(_afiliadoResult.afiliado.obraSocial.id);
                uiddPlanTipoNroDocumento.setText(_afiliadoResult.afiliado.planObraSocial.nombrePlan);
                uiddPlanTipoNroDocumento.setId(_afiliadoResult.afiliado.planObraSocial.id);
                // Running the chain again with _id set makes provincias_Ok and tiposDocumentos_Ok
                // preselect the afiliado's provincia, sexo and tipo de documento, after which
                // tiposDocumentos_Ok copies everything into _afiliado.
                loadCombos();

                // Unlocks editing and moves focus to the first editable field of the active mode.
                // Enter now triggers Siguiente.
                setInteractable();
                if (_tipoFormulario == "Credencial")
                {
                    txtVigenciaDesdeCredencial.Select();
                    txtVigenciaDesdeCredencial.ActivateInputField();
                }
                else
                {
                    txtApellidoTipoNroDocumento.Select();
                    txtApellidoTipoNroDocumento.ActivateInputField();
                }
                _currentEnter = 3;
            }
            else
            {
                // Not found: the panel's detail fields are emptied but the search keys are kept,
                // so creating a new afiliado starts from the values just searched.
                if (_tipoFormulario == "Credencial")
                {
                    string credencial = txtCredencialCredencial.text;
                    string nroOrden = txtNroOrdenCredencial.text;
                    setControlsEmpty();
                    txtCredencialCredencial.text = credencial;
                    txtNroOrdenCredencial.text = nroOrden;
                }
                else
                {
                    // The selected document type is saved and re-applied around setControlsEmpty,
                    // and RefreshShownValue updates the caption to match.
                    int tipoDocumento = cboTipoDocumentoTipoNroDocumento.value;
                    string numeroDocumento = txtDocumentoTipoNroDocumento.text;
                    setControlsEmpty();
                    cboTipoDocumentoTipoNroDocumento.value = tipoDocumento;
                    cboTipoDocumentoTipoNroDocumento.RefreshShownValue();
                    txtDocumentoTipoNroDocumento.text = numeroDocumento;
                }
                // Enter now confirms "create" while the message box, shade and menu blocker are
                // visible.
                _currentEnter = 4;
                pnlMsgBox.SetActive(true);
                pnlSombra.SetActive(true);
                pnlMenuDisabled.SetActive(true);
            }
        }
        else
        {
            // The server's ErrorMessage is shown in the error banner; fields and Enter binding are
            // left as they were.
            txtError.text = "Error al buscar el afiliado: " + _afiliadoResult.ErrorMessage;
            pnlError.SetActive(true);
        }
    }

    /// <summary>
    /// Rebuilds both provincia dropdowns in list order. When an afiliado is loaded (_id != 0), the
    /// entry whose id matches the afiliado's provincia is preselected; otherwise the first one is.
    /// For example, if the list holds A, B, C and the afiliado's provincia id matches B, index 1 is
    /// selected. If ErrorCode is not 0 or the list is empty, the dropdowns are left with no options
    /// and value 0.
    /// </summary>
    private void provincias_Ok(string results)
    {
        Debug.Log("Fin provincias " + DateTime.Now.ToString("ss:fffff"));
        _provinciasListResult = JsonConvert.DeserializeObject<provinciasListResult>(results);
        cboProvinciaCredencial.options.Clear();
        cboProvinciaTipoNroDocumento.options.Clear();
        int index = -1;
        if (_provinciasListResult.ErrorCode == 0 && _provinciasListResult.provincias.Count > 0)
        {
            for (int count = 0; count < _provinciasListResult.provincias.Count; count++)
            {
                cboProvinciaCredencial.options.Add(new UnityEngine.UI.Dropdown.OptionData(_provinciasListResult.provincias[count].descripcionProvincia));
                cboProvinciaTipoNroDocumento.options.Add(new UnityEngine.UI.Dropdown.OptionData(_provinciasListResult.provincias[count].descripcionProvincia));
                if (_id != 0 && _provinciasListResult.provincias[count].id == _afiliadoResult.afiliado.provincia.id) { index = count; }
            }
        }
        if (index == -1) { index = 0; }
        cboProvinciaCredencial.value = index;
        cboProvinciaTipoNroDocumento.value = index;
        cboProvinciaCredencial.RefreshShownValue();
        cboProvinciaTipoNroDocumento.RefreshShownValue();

        // The sexo options are built here in fixed order, MASCULINO then FEMENINO. getFieldsValues
        // relies on this, mapping index 0 to 'M' and any other index to 'F'.
        cboSexoCredencial.options.Clear();
        cboSexoTipoNroDocumento.options.Clear();
        cboSexoCredencial.options.Add(new UnityEngine.UI.Dropdown.OptionData("MASCULINO"));
        cboSexoCredencial.options.Add(new UnityEngine.UI.Dropdown.OptionData("FEMENINO"));
        cboSexoTipoNroDocumento.options.Add(new UnityEngine.UI.Dropdown.OptionData("MASCULINO"));
        cboSexoTipoNroDocumento.options.Add(new UnityEngine.UI.Dropdown.OptionData("FEMENINO"));
        cboSexoCredencial.value = 0;
        cboSexoTipoNroDocumento.value = 0;
        if (_id != 0)
        {
            // Only 'F' moves the selection, so any other stored value shows as MASCULINO.
            if (_afiliadoResult.afiliado.sexo == 'F') { cboSexoCredencial.value = 1; cboSexoTipoNroDocumento.value = 1; }
        }
        cboSexoCredencial.RefreshShownValue();
        cboSexoTipoNroDocumento.RefreshShownValue();
        Debug.Log("Inicio Tipos Documentos " + DateTime.Now.ToString("ss:fffff"));
        // Second link of the chain. The screen only becomes visible once this request's callback
        // runs.
        restAccess.POST("/TiposDocumentos", null, tiposDocumentos_Ok, null);
    }

    /// <summary>
    /// Rebuilds the tipo-documento dropdowns the same way as the provincias, preselecting the
    /// loaded afiliado's type or falling back to index 0.
    /// </summary>
    private void tiposDocumentos_Ok(string results)
    {
        Debug.Log("Fin Tipos Documentos " + DateTime.Now.ToString("ss:fffff"));
        _tiposDocumentosListResult = JsonConvert.DeserializeObject<tiposDocumentosListResult>(results);
        cboTipoDocumentoCredencial.options.Clear();
        cboTipoDocumentoTipoNroDocumento.options.Clear();
        int index = -1;
        if (_tiposDocumentosListResult.ErrorCode == 0 && _tiposDocumentosListResult.tiposDocumentos.Count > 0)
        {
            for (int count = 0; count < _tiposDocumentosListResult.tiposDocumentos.Count; count++)
            {
                cboTipoDocumentoCredencial.options.Add(new UnityEngine.UI.Dropdown.OptionData(_tiposDocumentosListResult.tiposDocumentos[count].descripcionTipoDocumento));
                cboTipoDocumentoTipoNroDocumento.options.Add(new UnityEngine.UI.Dropdown.OptionData(_tiposDocumentosListResult.tiposDocumentos[count].descripcionTipoDocumento));
                if (_id != 0 && _tiposDocumentosListResult.tiposDocumentos[count].id == _afiliadoResult.afiliado.tipoDocumento.id) { index = count; }
            }
        }
        if (index == -1) { index = 0; }
        cboTipoDocumentoCredencial.value = index;
        cboTipoDocumentoTipoNroDocumento.value = index;
        cboTipoDocumentoCredencial.RefreshShownValue();
        cboTipoDocumentoTipoNroDocumento.RefreshShownValue();

        // Returns after the dropdown refresh when the flag is set, so the data copy and panel
        // switch below are skipped once, and the flag is cleared for the next call.
        if (_isUpdatingCombo == true)
        {
            _isUpdatingCombo = false;
            return;
        }

        // After a found afiliado, _afiliado is filled from the controls now that every dropdown
        // holds the afiliado's values.
        if (_id != 0)
        {
            getFieldsValues();
        }

        // This is where the screen is actually shown, both after EnterForm and after every later
        // run of loadCombos.
        pnlCaller.SetActive(false);
        pnlActual.SetActive(true);

        // Focus is moved only in credential mode; in document mode the focus set earlier by
        // EnterForm or read_Ok is left in place.
        if (_tipoFormulario == "Credencial")
        {
            txtCredencialCredencial.Select();
            txtCredencialCredencial.ActivateInputField();
        }
    }
    #endregion Utilidades
}

/*
 * Search screen that filters orders by date range, state, entity, doctor, the uiddObraSocial
 * dropdown and an order-number range, then lists the matches page by page. EnterForm clears the
 * inputs, locks dropdowns to the logged-in entity or doctor, and requests the state list;
 * estadoTransacciones_Ok fills cboEstado and shows the panel. btnBuscar_click builds an
 * ordenBusqueda, posts it to /Ordenes, and ordenes_Ok rebuilds the row grid from the reply. A
 * row's edit button fetches that order and hands it to VisualizarOrden, and UpdateGrilla later
 * repaints the row at the remembered _index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Newtonsoft.Json;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Auditoria : MonoBehaviour, IClearMemory
{
	/// <summary>
	/// Last /Ordenes reply; row positions passed to btnSeleccionarOrden_click and _index both index
	/// into its ordenes list.
	/// </summary>
	private ordenesListResult _ordenesListResult;
	/// <summary>
	/// Rows are kept in the same order as _ordenesListResult.ordenes, so position i in both refers
	/// to the same order.
	/// </summary>
	private List<GameObject> _rows;

    private RESTAccess restAccess;

	private Authentication _auth;

	/// <summary>
	/// Page sent with each search; it starts at 1 and is not reset by EnterForm or clearMemory.
	/// </summary>
	private int _paginaActual = 1;
	/// <summary>
	/// Position of the order last opened, read later by UpdateGrilla to know which row to repaint.
	/// </summary>
	private int _index;
	#region PUBLIC_VARIABLES
	public InputField txtFechaDesde;
	public InputField txtFechaHasta;

	public Text lblFechaDesde;
	public Text lblFechaHasta;
	public Dropdown cboEstado;
	public UIDropDownSearch uiddEntidad;
	public UIDropDownSearch uiddMedico;
	public UIDropDownSearch uiddObraSocial;
	public InputField txtNroOrdenDesde;
	public InputField txtNroOrdenHasta;

	private estadoTransaccionesListResult _estadoTransaccionesListResult;
	private medicosListResult _medicosEfectoresListResult;
	private obrasSocialesListResult _obrasSocialesListResult;
	private entidadesListResult _entidadesListResult;

	public GameObject pnlActual;
	public GameObject pnlCaller;
	public OrdenConsulta _ordenConsulta;
	public GameObject pnlContainer;
	public GameObject row;
	public VisualizarOrden _visualizarOrden;

	#endregion
	// Use this for initialization
	void Start ()
    {
        // RESTAccess, Authentication and VisualizarOrden are all taken from the MainScreen object,
        // shared with the other screens.
        restAccess        = GameObject.Find("MainScreen").GetComponent<RESTAccess>();
		_auth             = GameObject.Find("MainScreen").GetComponent<Authentication>();
		_visualizarOrden  = GameObject.Find("MainScreen").GetComponent<VisualizarOrden>();
        _rows             = new List<GameObject> ();


		txtFechaDesde.onEndEdit.AddListener(
			delegate {
				desdeFechaEndEdit ();
			}
		);

		txtFechaHasta.onEndEdit.AddListener(
			delegate {
				hastaFechaEndEdit ();
			}
		);

		// The page field is display only; it starts disabled, and btnSiguiente_click and
		// btnAtras_click do nothing until the first valid search enables it.
		pnlActual.transform.Find ("txtPaginaActual").GetComponent<InputField> ().enabled = false;
		pnlActual.transform.Find ("txtPaginaActual").GetComponent<InputField> ().readOnly = true;
		pnlActual.transform.Find ("txtPaginaActual").GetComponent<InputField> ().text = this._paginaActual.ToString();
    }

	public void EnterForm ()
	{
		// The panel switch happens later in estadoTransacciones_Ok, so the form appears only once
		// the state list reply arrives.
		clearAll ();

		loadCombos ();
	}

	public void clearMemory ()
	{
		// Drops cached replies and destroys the grid rows; field texts and the page number are
		// kept.
		this._ordenesListResult 			= null;
		this._medicosEfectoresListResult	= null;
		this._obrasSocialesListResult 		= null;
		this._estadoTransaccionesListResult		= null;
		this._entidadesListResult			= null;
		clearGrid ();
	}

	public void btnSiguiente_click ()
	{
		// The enabled flag serves as the marker that btnBuscar_click has run at least once.
		if (pnlActual.transform.Find ("txtPaginaActual").GetComponent<InputField> ().enabled) {
			// No upper bound is checked here before searching the next page.
			this._paginaActual = this._paginaActual + 1;
			pnlActual.transform.Find ("txtPaginaActual").GetComponent<InputField> ().text = this._paginaActual.ToString();
			btnBuscar_click ();
		}
	}

	public void btnAtras_click ()
	{
		if (pnlActual.transform.Find ("txtPaginaActual").GetComponent<InputField> ().enabled) {
			// Clamped so the page never drops below 1, e.g. from page 1 it searches page 1 again.
			this._paginaActual = this._paginaActual > 1 ? this._paginaActual - 1 : 1;
			pnlActual.transform.Find ("txtPaginaActual").GetComponent<InputField> ().text = this._paginaActual.ToString();
			btnBuscar_click ();
		}
	}

    public void btnBuscar_click ()
    {
		// Invalid dates colour their labels red and nothing is sent.
		if (validateFields ()) {
			pnlActual.transform.Find ("txtPaginaActual").GetComponent<InputField> ().enabled = true;

			string fechaDesde = txtFechaDesde.text.Trim ();
			string fechaHasta = txtFechaHasta.text.Trim ();
			// Rearranges dd/MM/yyyy into yyyyMMdd from characters 6-9, 3-4 and 0-1; an empty bound
			// becomes 00000000 or 99999999 so the range stays open on that side.
			if (fechaDesde != string.Empty)
				fechaDesde = fechaDesde.Substring (6, 4) + fechaDesde.Substring (3, 2) + fechaDesde.Substring (0, 2);
			else
				fechaDesde = "00000000";

			if (fechaHasta != string.Empty)
				fechaHasta = fechaHasta.Substring (6, 4) + fechaHasta.Substring (3, 2) + fechaHasta.Substring (0, 2);
			else
				fechaHasta = "99999999";

			ordenBusqueda ob = new ordenBusqueda ();
			ob.fechaDesde = fechaDesde;
			ob.fechaHasta = fechaHasta;
			ob.paginaActual = _paginaActual;

			// -1 is sent whenever the dropdown reports -1, as with the doctor and uiddObraSocial
			// filters below.
			if (uiddEntidad.getId () != -1)
				ob.idEntidad = uiddEntidad.getId ();
			else
				ob.idEntidad = -1;

			// Options 0 to 6 map to the server codes -1, -2, 1, 6, -3, 3 and 4; any later option
			// is resolved by matching its text against the descriptions cached in
			// _estadoTransaccionesListResult.
			switch (cboEstado.value) {
			case 0:
				ob.idEstadoTransaccion = -1;
				break;
			case 1:
				ob.idEstadoTransaccion = -2;
				break;
			case 2:
				ob.idEstadoTransaccion = 1;
				break;
			case 3:
				ob.idEstadoTransaccion = 6;
				break;
			case 4:
				ob.idEstadoTransaccion = -3;
				break;
			case 5:
				ob.idEstadoTransaccion = 3;
				break;
			case 6:
				ob.idEstadoTransaccion = 4;
				break;
			default:
				ob.idEstadoTransaccion = this._estadoTransaccionesListResult.estadoTransacciones.Find (e => e.descripcionEstadoTransaccion == cboEstado.options [cboEstado.value].text).id;
				break;
			}

			if (uiddMedico.getId () != -1)
				ob.idMedicoEfector = uiddMedico.getId ();
			else
				ob.idMedicoEfector = -1;

			if (uiddObraSocial.getId () != -1)
				ob.idObraSocial = uiddObraSocial.getId ();
			else
				ob.idObraSocial = -1;

			// Non-numeric or overflowing text makes long.Parse throw, so "12a" is sent as "-1",
			// the same as an empty field.
			string nroOrdenDesde = txtNroOrdenDesde.text;
			if (nroOrdenDesde != string.Empty) {
				long l = -1;
				try {
					l = long.Parse (nroOrdenDesde);
				} catch (Exception) {
					l = -1;
				}
				ob.nroOrdenDesde = l.ToString ();
			} else {
				ob.nroOrdenDesde = "-1";
			}

			string nroOrdenHasta = txtNroOrdenHasta.text;
			if (nroOrdenHasta != string.Empty) {
				long l = -1;
				try {
					l = long.Parse (nroOrdenHasta);
				} catch (Exception) {
					l = -1;
				}
				ob.nroOrdenHasta = l.ToString ();
			} else {
				ob.nroOrdenHasta = "-1";
			}

            string param = JsonConvert.SerializeObject(ob);

            // The reply is handled by ordenes_Ok, which replaces the whole grid.
            restAccess.POST ("/Ordenes", param, ordenes_Ok);
		}
    }

	/// <summary>
	/// index is the row position captured in AddRow; it is stored so UpdateGrilla can find the row,
	/// and the reply goes to orden_Ok.
	/// </summary>
	public void btnSeleccionarOrden_click (int index)
	{
		this._index = index;
		restAccess.POST ("/Orden/" + _ordenesListResult.ordenes [index].id, null, orden_Ok);
	}

	/// <summary>
	/// Passes the deserialized order to VisualizarOrden and opens that form.
	/// </summary>
	private void orden_Ok (string results)
	{
		ordenResult or = JsonConvert.DeserializeObject<ordenResult> (results);

		this._visualizarOrden.setOrden (or);
		this._visualizarOrden.EnterForm ();
	}

	/// <summary>
	/// Applies a new state to both the cached list and the row at _index, using the same colour
	/// rules as AddRow.
	/// </summary>
	public void UpdateGrilla (estadoTransaccion estadoTransaccion)
	{
		this._ordenesListResult.ordenes [_index].estadoTransaccion = estadoTransaccion;

		GameObject _row = this._rows [_index];
		RectTransform _rt = _row.GetComponent<RectTransform> ();

		Text estado = _rt.transform.Find ("Estado").GetComponent<Text> ();
		// Ids above 6 are shown as REVISAR OBSERVACIONES, matching the rewrite done in ordenes_Ok.
		estado.text = estadoTransaccion.id > 6 ? "REVISAR OBSERVACIONES" : estadoTransaccion.descripcionEstadoTransaccion;
		// Colours: 1 gray, 6 blue, 2 and every id above 3 except 6 red, 3 green; any other id
		// keeps the label's current colour.
		if (estadoTransaccion.id == 1) {
			estado.color = Color.gray;
		}
		if (estadoTransaccion.id == 6) {
			estado.color = Color.blue;
		}
		if (estadoTransaccion.id == 2 || (estadoTransaccion.id > 3 && estadoTransaccion.id != 6)) {
			estado.color = Color.red;
		}
		if (estadoTransaccion.id == 3) {
			estado.color = new Color32 (0, 170, 80, 255);
		}
	}
    public void btnBack_click()
    {
		// Clears cached data before handing control back to the caller panel.
		clearMemory ();
        this.pnlActual.SetActive(false);
        this.pnlCaller.SetActive(true);
    }

	#region PRIVATE_METHODS

	/// <summary>
	/// Typing eight characters as ddMMyyyy inserts slashes to give dd/MM/yyyy, the format
	/// validateFields accepts; any other length is left for validation to judge.
	/// </summary>
	private void desdeFechaEndEdit()
	{
		string d = txtFechaDesde.text.Trim ();
		if (d.Length == 8) {
			txtFechaDesde.text = d.Substring (0, 2) + "/" + d.Substring (2, 2) + "/" + d.Substring (4, 4);
		}
	}
	private void hastaFechaEndEdit()
	{
		string h = txtFechaHasta.text.Trim ();
		if (h.Length == 8) {
			txtFechaHasta.text = h.Substring (0, 2) + "/" + h.Substring (2, 2) + "/" + h.Substring (4, 4);
		}
	}

	/// <summary>
	/// Registers this component as menuControl's current script and blanks the text fields; the
	/// dropdowns are reset in loadCombos.
	/// </summary>
	private void clearAll ()
	{
		menuControl mc = GameObject.Find ("MainScreen").GetComponent<menuControl> ();
		mc._scriptActual = this;

		txtFechaDesde.text = string.Empty;
		txtFechaHasta.text = string.Empty;
		txtNroOrdenDesde.text = string.Empty;
		txtNroOrdenHasta.text = string.Empty;
	}

	private void clearGrid ()
	{
		// Destroy removes the objects at the end of the frame; the list is cleared at once so new
		// rows start at index 0.
		if (this._rows != null) {
			for (int i = 0; i < _rows.Count; i++) {
				UnityEngine.Object.Destroy (_rows [i]);
			}
			this._rows.Clear ();
		}
	}

	private void loadCombos ()
	{
		uiddEntidad.setText (string.Empty);
		uiddMedico.setText (string.Empty);
		uiddObraSocial.setText (string.Empty);

		// An entity or doctor user gets that dropdown fixed to their own name and id, so their
		// searches always carry that filter.
		if (_auth.isEntidad ()) {
			uiddEntidad.setText(_auth.nombre ());
			uiddEntidad.setId(_auth.getLoginInfo().idEntidad);
			uiddEntidad.setNotInteractable ();
		}

		if (_auth.isMedico ()) {
			uiddMedico.setText (_auth.nombre ());
			uiddMedico.setId (_auth.getLoginInfo ().idMedico);
			uiddMedico.setNotInteractable ();
		}

		restAccess.POST ("/EstadoTransacciones", null, estadoTransacciones_Ok);
	}

	/// <summary>
	/// Row i is placed at y = -60 * i, e.g. row 3 at -180, matching the container height of count *
	/// 60 set in ordenes_Ok.
	/// </summary>
	private void AddRow(int i, ordenResult ordenResult)
	{
		GameObject row_o = UnityEngine.Object.Instantiate(this.row);
		row_o.transform.SetParent (this.pnlContainer.transform);
		row_o.transform.localScale = new Vector3 (1, 1, 1);
		RectTransform rt = row_o.GetComponent<RectTransform> ();
		rt.anchoredPosition = new Vector2 (0, -60 * i);
		// Zeroing the x of offsetMax keeps the row's right edge on its parent's.
		rt.offsetMax = new Vector2 (0, rt.offsetMax.y);

		// Shown as characters 6-7/4-5/2-3 of fecha and 0-1:2-3 of hora, so fecha needs at least 8
		// and hora at least 4 characters.
		string fechaHora = ordenResult.fecha.Substring (6, 2) + "/" +
			ordenResult.fecha.Substring (4, 2) + "/" +
			ordenResult.fecha.Substring (2, 2) + " " +
			ordenResult.hora.Substring (0, 2) + ":" +
			ordenResult.hora.Substring(2, 2);
		Text lblFechaHora = rt.transform.Find("FechaHora").GetComponent<Text> ();
		lblFechaHora.text = fechaHora;

		Text lblNroAutorizacion = rt.transform.Find("NroAutorizacion").GetComponent<Text>();
		lblNroAutorizacion.text = ordenResult.nroAutorizacionInterno;

		Text lblMedicoEfector = rt.transform.Find("MedicoEfector").GetComponent<Text>();
		lblMedicoEfector.text = ordenResult.medicoEfector.apellido + ", " + ordenResult.medicoEfector.nombre;

		Text lblObraSocial = rt.transform.Find("ObraSocial").GetComponent<Text>();
		lblObraSocial.text = ordenResult.afiliado.obraSocial.nombre;

		Text lblEstado = rt.transform.Find("Estado").GetComponent<Text>();
		lblEstado.text = ordenResult.estadoTransaccion.descripcionEstadoTransaccion;        
        if (ordenResult.estadoTransaccion.id == 1)
        {
            lblEstado.color = Color.gray;
        }
		if (ordenResult.estadoTransaccion.id == 6)
		{
			lblEstado.color = Color.blue;
		}
        if (ordenResult.estadoTransaccion.id == 2 || (ordenResult.estadoTransaccion.id > 3 && ordenResult.estadoTransaccion.id != 6))
        {
            lblEstado.color = Color.red;
        }
        if (ordenResult.estadoTransaccion.id == 3)
        {
            lblEstado.color = new Color32(0, 170, 80, 255);
        }		

		// The button sends this row's position back, which indexes _ordenesListResult.ordenes.
		int index = i;
		Button btnEditar = rt.transform.Find ("FilaSelected/Edit").GetComponent<Button> ();
		btnEditar.onClick.AddListener (delegate {
			this.btnSeleccionarOrden_click (index);
		});

		this._rows.Add (row_o);
	}

	/// <summary>
	/// Both dates are checked on every call so each bad label is marked; an empty field passes, and
	/// the exact dd/MM/yyyy pattern rejects a day or month without its leading zero.
	/// </summary>
	private bool validateFields ()
	{
		bool passed = true;

		if (this.txtFechaDesde.text != string.Empty) {
			DateTime xDate;
			bool xResult = false;

			xResult = DateTime.TryParseExact (
				this.txtFechaDesde.text,
				"dd/MM/yyyy",
				CultureInfo.InvariantCulture,
				DateTimeStyles.None,
				out xDate
			);

			if (!xResult) {
				lblFechaDesde.color = Color.red;
				passed = false;
			} else {
				lblFechaDesde.color = Color.black;
			}
		}

		if (this.txtFechaHasta.text != string.Empty) {
			DateTime xDate;
			bool xResult = false;

			xResult = DateTime.TryParseExact (
				this.txtFechaHasta.text,
				"dd/MM/yyyy",
				CultureInfo.InvariantCulture,
				DateTimeStyles.None,
				out xDate
			);

			if (!xResult) {
				lblFechaHasta.color = Color.red;
				passed = false;
			} else {
				lblFechaHasta.color = Color.black;
			}
		}

		return passed;
	}
	#endregion
	#region RESTAccess_Callbacks

	/// <summary>
	/// Options end up as five fixed entries at indexes 0-4, then server states with id 3, 4 or 5 in
	/// reply order, then REVISAR OBSERVACIONES; on an error or empty list only the six fixed
	/// entries appear.
	/// </summary>
	private void estadoTransacciones_Ok(string results)
	{
		this._estadoTransaccionesListResult = JsonConvert.DeserializeObject<estadoTransaccionesListResult>(results);

		this.cboEstado.options.Clear ();
		this.cboEstado.options.Add (new Dropdown.OptionData ("TODOS"));
		this.cboEstado.options.Add (new Dropdown.OptionData ("TODOS LOS RECHAZOS"));
		this.cboEstado.options.Add (new Dropdown.OptionData ("PENDIENTE SIN IMAGEN"));
		this.cboEstado.options.Add (new Dropdown.OptionData ("PENDIENTE CON IMAGEN"));
		this.cboEstado.options.Add (new Dropdown.OptionData ("TODOS LOS PENDIENTES"));
		if (_estadoTransaccionesListResult.ErrorCode == 0 && _estadoTransaccionesListResult.estadoTransacciones != null && _estadoTransaccionesListResult.estadoTransacciones.Count > 0){
			for (int i = 0; i < _estadoTransaccionesListResult.estadoTransacciones.Count; i++) {
				if (_estadoTransaccionesListResult.estadoTransacciones [i].id > 2 && _estadoTransaccionesListResult.estadoTransacciones [i].id < 6) {
					this.cboEstado.options.Add (new Dropdown.OptionData (_estadoTransaccionesListResult.estadoTransacciones [i].descripcionEstadoTransaccion));
				}
			}
		}
		this.cboEstado.options.Add (new Dropdown.OptionData ("REVISAR OBSERVACIONES"));
		// RefreshShownValue updates the caption because the options were changed in code.
		this.cboEstado.value = 0;
		this.cboEstado.RefreshShownValue ();

		// Shows the search form and puts the cursor in the start date.
		this.pnlCaller.SetActive (false);
		this.pnlActual.SetActive (true);

		txtFechaDesde.Select ();
		txtFechaDesde.ActivateInputField();
	}

	private void ordenes_Ok(string results)
	{
		// Old rows are destroyed first so new ones take indexes 0 to n-1.
		this.clearGrid ();
		this._ordenesListResult = JsonConvert.DeserializeObject<ordenesListResult>(results);
		if (_ordenesListResult.ErrorCode == 0 && _ordenesListResult.ordenes != null) {
			int count = _ordenesListResult.ordenes.Count;
            // The container is sized to count * 60, e.g. 5 orders give 300, so scrolling reaches
            // every row.
            this.pnlContainer.GetComponent<RectTransform>().sizeDelta = new Vector2(this.pnlContainer.GetComponent<RectTransform>().sizeDelta.x, count * 60);
				for (int i = 0; i < _ordenesListResult.ordenes.Count; i++) {
					// Rewriting the description before AddRow keeps the label in step with
					// UpdateGrilla.
					if (_ordenesListResult.ordenes [i].estadoTransaccion.id > 6) {
						_ordenesListResult.ordenes [i].estadoTransaccion.descripcionEstadoTransaccion = "REVISAR OBSERVACIONES";
					}
					AddRow (i, _ordenesListResult.ordenes [i]);
				}
		}
		// The panel is shown even when ErrorCode is nonzero or ordenes is null, leaving the grid
		// empty.
		this.pnlCaller.SetActive (false);
		this.pnlActual.SetActive (true);
	}
	#endregion
}

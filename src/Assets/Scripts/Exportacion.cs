/*
 * Lets the user filter orders by date range, state, entity, doctor and health insurer, fetches the
 * matching orders through RESTAccess and writes them as a CSV file on the desktop. EnterForm
 * clears the dates and starts a chain of POST callbacks: doctors, then transaction states, then
 * entities, then insurers. Each callback fills one dropdown and requests the next, and the insurer
 * callback finally shows the form. btnBuscar_click turns dropdown indices back into ids through
 * the cached lists, and ordenes_Ok writes the file and shows the result panel. The search
 * therefore depends on the loading chain having run since the last clearMemory.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using System.IO;
using System.Globalization;

public class Exportacion : MonoBehaviour, IClearMemory
{
	/// <summary>
	/// Last export response, set by ordenes_Ok.
	/// </summary>
	ordenesListResult _ordenesListResult;
	/// <summary>
	/// The cached lists below back the dropdowns. Dropdown index minus the fixed leading options
	/// gives the position in the list, so the options and the list must come from the same
	/// response.
	/// </summary>
	medicosListResult _medicosEfectoresListResult;
	obrasSocialesListResult _obrasSocialesListResult;
	estadoTransaccionesListResult _estadoTransaccionesListResult;
	entidadesListResult _entidadesListResult;
	RESTAccess restAccess;
	Authentication _auth;
	int _index;

	public InputField txtFechaDesde;
	public InputField txtFechaHasta;

	public Text lblFechaDesde;
	public Text lblFechaHasta;

	public Dropdown cboEstado;
	public Dropdown cboEntidad;
	public Dropdown cboMedico;
	public Dropdown cboObraSocial;

	public GameObject pnlActual;
	public GameObject pnlCaller;
	public GameObject pnlFin;
	public GameObject pnlComienzo;

	public Text mensajeArchivo;

	// Use this for initialization
	void Start ()
	{
		// Both components are looked up once here, and every later request and login check goes
		// through them.
		restAccess = GameObject.Find ("MainScreen").GetComponent<RESTAccess> ();
		_auth = GameObject.Find ("MainScreen").GetComponent<Authentication> ();
	}

	public void EnterForm ()
	{
		// The dates must be cleared before the combos load, because the last loading callback
		// focuses the start date field.
		clearAll ();
		loadCombos ();
	}

	/// <summary>
	/// Drops the cached lists. btnBack_click calls this when leaving, and EnterForm fills them
	/// again through the loading chain.
	/// </summary>
	public void clearMemory ()
	{
		_ordenesListResult = null;
		_medicosEfectoresListResult = null;
		_obrasSocialesListResult = null;
		_estadoTransaccionesListResult = null;
		_entidadesListResult = null;
	}

	public void btnBuscar_click ()
	{
		// On invalid dates nothing is sent; validateFields has already turned the offending label
		// red.
		if (validateFields ()) {
			string strFechaDesde = txtFechaDesde.text.Trim ();
			string strFechaHasta = txtFechaHasta.text.Trim ();

			if (strFechaDesde != string.Empty) {
				// Characters 0-1 are the day, 3-4 the month and 6-9 the year, and they are
				// rearranged into yyyyMMdd. validateFields guarantees the exact dd/MM/yyyy shape,
				// so the fixed offsets are in range.
				strFechaDesde = strFechaDesde.Substring (6, 4) + strFechaDesde.Substring (3, 2) + strFechaDesde.Substring (0, 2);
			} else {
				// An empty lower bound becomes the smallest eight-digit string and an empty upper
				// bound the largest, so an open range covers every date.
				strFechaDesde = "00000000";
			}

			if (strFechaHasta != string.Empty) {
				strFechaHasta = strFechaHasta.Substring (6, 4) + strFechaHasta.Substring (3, 2) + strFechaHasta.Substring (0, 2);
			} else {
				strFechaHasta = "99999999";
			}

			ordenBusqueda busqueda = new ordenBusqueda ();

			busqueda.fechaDesde = strFechaDesde;
			busqueda.fechaHasta = strFechaHasta;

			// Option 0 is "TODAS" and maps to -1; option n maps to list element n-1.
			if (cboEntidad.value == 0) {
				busqueda.idEntidad = -1;
			} else {
				busqueda.idEntidad = _entidadesListResult.entidades [cboEntidad.value - 1].id;
			}

			if (cboEstado.value == 0) {
				busqueda.idEstadoTransaccion = -1;
			} else if (cboEstado.value == 1) {
				busqueda.idEstadoTransaccion = -2;
			} else if (cboEstado.value > 1) {
				busqueda.idEstadoTransaccion = _estadoTransaccionesListResult.estadoTransacciones [cboEstado.value - 2].id;
			}

			if (cboMedico.value == 0) {
				busqueda.idMedicoEfector = -1;
			} else {
				busqueda.idMedicoEfector = _medicosEfectoresListResult.medicos [cboMedico.value - 1].id;
			}

			if (cboObraSocial.value == 0) {
				busqueda.idObraSocial = -1;
			} else {
				busqueda.idObraSocial = _obrasSocialesListResult.obrasSociales [cboObraSocial.value - 1].id;
			}

			// pnlComienzo stays up as a progress panel until ordenes_Ok hides it. No error
			// callback is passed.
			string _ordenJson = JsonConvert.SerializeObject (busqueda);
			pnlComienzo.SetActive (true);
			restAccess.POST ("/OrdenesExport", _ordenJson, ordenes_Ok, null);
		}
	}

	/// <summary>
	/// Returns to the calling panel and hides the result panel so it is not left showing on the
	/// next entry.
	/// </summary>
	public void btnBack_click ()
	{
		clearMemory();

		pnlFin.SetActive (false);
		pnlActual.SetActive (false);
		pnlCaller.SetActive (true);
	}

	void clearAll ()
	{
		// Registers this form as the current script on the main screen's menuControl.
		menuControl menuControl = GameObject.Find ("MainScreen").GetComponent<menuControl> ();
		menuControl._scriptActual = this;		

		txtFechaDesde.text = string.Empty;
		txtFechaHasta.text = string.Empty;
	}

	/// <summary>
	/// Starts the loading chain. Entity logins get only their own entity's doctors, and every other
	/// login gets all doctors.
	/// </summary>
	void loadCombos ()
	{
		if (!_auth.isEntidad()) {
			restAccess.POST ("/Medicos", null, medicosEfectores_Ok, null);
		} else {
			Debug.Log ("Inicio Medicos Entidad " + DateTime.Now.ToString ("ss:fffff"));
			restAccess.POST ("/Medicos/Entidad/" + _auth.getLoginInfo().idEntidad, null, medicosEfectores_Ok, null);
		}
	}

	/// <summary>
	/// Empty fields are accepted, and each non-empty field must match dd/MM/yyyy exactly. Both
	/// fields are always checked, so both labels get their colour updated in one pass.
	/// </summary>
	bool validateFields ()
	{
		bool ret = true;

		if (txtFechaDesde.text != string.Empty) {
			DateTime _fecha;
			bool _fechaValida = false;

			_fechaValida = DateTime.TryParseExact (txtFechaDesde.text, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out _fecha);
			if (!_fechaValida) {
				lblFechaDesde.color = Color.red;
				ret = false;
			} else {
				lblFechaDesde.color = Color.black;
			}
		}

		if (txtFechaHasta.text != string.Empty) {
			DateTime _fecha;
			bool _fechaValida = false;

			_fechaValida = DateTime.TryParseExact (txtFechaHasta.text, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out _fecha);
			if (!_fechaValida) {
				lblFechaHasta.color = Color.red;
				ret = false;
			} else {
				lblFechaHasta.color = Color.black;
			}
		}

		return ret;
	}

	private void medicosEfectores_Ok (string results)
	{
		Debug.Log ("Fin Medicos Entidad " + DateTime.Now.ToString ("ss:fffff"));
		_medicosEfectoresListResult = JsonConvert.DeserializeObject<medicosListResult> (results);

		cboMedico.options.Clear ();
		cboMedico.options.Add (new Dropdown.OptionData ("TODOS"));

		// Stays -1 unless a doctor login's own id is found in the list.
		int indexMedico = -1;

		if (_medicosEfectoresListResult.ErrorCode == 0 &&
		    _medicosEfectoresListResult.medicos != null &&
		    _medicosEfectoresListResult.medicos.Count > 0) {
			for (int idx = 0; idx < _medicosEfectoresListResult.medicos.Count; idx++) {
				cboMedico.options.Add (new Dropdown.OptionData (_medicosEfectoresListResult.medicos [idx].apellido + ", " + _medicosEfectoresListResult.medicos [idx].nombre));

				if (_auth.isMedico ()) {
					if (_medicosEfectoresListResult.medicos [idx].id == _auth.getLoginInfo ().idMedico) {
						indexMedico = idx;
					}
				}
			}
		}

		if (indexMedico != -1) {
			indexMedico++;
		}

		cboMedico.value = indexMedico;
		cboMedico.RefreshShownValue ();

		if (_auth.isMedico ()) {
			cboMedico.interactable = false;
		} else {
			cboMedico.interactable = true;
		}

		Debug.Log ("Inicio Estado Transacciones " + DateTime.Now.ToString ("ss:fffff"));
		// Next step of the chain. It is started from inside this callback so the requests run one
		// after another.
		restAccess.POST ("/EstadoTransacciones", null, estadoTransacciones_Ok, null);
	}

	private void estadoTransacciones_Ok (string results)
	{
		Debug.Log ("Fin Estado Transacciones " + DateTime.Now.ToString ("ss:fffff"));
		_estadoTransaccionesListResult = JsonConvert.DeserializeObject<estadoTransaccionesListResult> (results);
		cboEstado.options.Clear ();
		cboEstado.options.Add (new Dropdown.OptionData ("TODOS"));
		// These two fixed options are why btnBuscar_click subtracts 2 for this dropdown.
		cboEstado.options.Add (new Dropdown.OptionData ("TODOS LOS RECHAZOS"));

		if (_estadoTransaccionesListResult.ErrorCode == 0 &&
		    _estadoTransaccionesListResult.estadoTransacciones != null &&
		    _estadoTransaccionesListResult.estadoTransacciones.Count > 0) {
			for (int idx = 0; idx < _estadoTransaccionesListResult.estadoTransacciones.Count; idx++) {
				cboEstado.options.Add (new Dropdown.OptionData (_estadoTransaccionesListResult.estadoTransacciones [idx].descripcionEstadoTransaccion));
			}
		}

		cboEstado.value = 0;
		cboEstado.RefreshShownValue ();

		Debug.Log ("Inicio Entidades " + DateTime.Now.ToString ("ss:fffff"));
		restAccess.POST ("/Entidades", null, entidades_Ok, null);
	}

	private void entidades_Ok (string results)
	{
		Debug.Log ("Fin Entidades " + DateTime.Now.ToString ("ss:fffff"));
		_entidadesListResult = JsonConvert.DeserializeObject<entidadesListResult> (results);
		cboEntidad.options.Clear ();
		cboEntidad.options.Add (new Dropdown.OptionData ("TODAS"));

		int indexEntidad = -1;

		if (_entidadesListResult.ErrorCode == 0 &&
		    _entidadesListResult.entidades != null &&
		    _entidadesListResult.entidades.Count > 0) {
			for (int idx = 0; idx < _entidadesListResult.entidades.Count; idx++) {
				cboEntidad.options.Add (new Dropdown.OptionData (_entidadesListResult.entidades [idx].razonSocial));

				if (_auth.isEntidad ()) {
					if (_auth.getLoginInfo ().idEntidad == _entidadesListResult.entidades [idx].id) {
						indexEntidad = idx;
					}
				}
			}
		}

		if (indexEntidad != -1) {
			indexEntidad++;
		}

		cboEntidad.value = indexEntidad;
		cboEntidad.RefreshShownValue ();

		if (_auth.isEntidad ()) {
			cboEntidad.interactable = false;
		} else {
			cboEntidad.interactable = true;
		}

		Debug.Log ("Inicio Obras Sociales " + DateTime.Now.ToString ("ss:fffff"));
		// Final request of the loading chain.
		restAccess.POST ("/ObrasSociales", null, obraSocial_Ok, null);
	}

	private void obraSocial_Ok (string results)
	{
		Debug.Log ("Fin Obras Sociales " + DateTime.Now.ToString ("ss:fffff"));
		_obrasSocialesListResult = JsonConvert.DeserializeObject<obrasSocialesListResult> (results);
		cboObraSocial.options.Clear ();
		cboObraSocial.options.Add (new Dropdown.OptionData ("TODAS"));

		if (_obrasSocialesListResult.ErrorCode == 0 &&
		    _obrasSocialesListResult.obrasSociales != null &&
		    _obrasSocialesListResult.obrasSociales.Count > 0) {
			for (int idx = 0; idx < _obrasSocialesListResult.obrasSociales.Count; idx++) {
				cboObraSocial.options.Add (new Dropdown.OptionData (_obrasSocialesListResult.obrasSociales [idx].nombre));
			}
		}

		cboObraSocial.value = 0;
		cboObraSocial.RefreshShownValue ();

		// This is the last callback of the loading chain, so the form is shown only after every
		// dropdown is filled.
		pnlCaller.SetActive (false);
		pnlActual.SetActive (true);

		txtFechaDesde.Select ();
		txtFechaDesde.ActivateInputField ();
	}

	private void ordenes_Ok (string results)
	{
		_ordenesListResult = JsonConvert.DeserializeObject<ordenesListResult> (results);
		// Success needs ErrorCode 0 and a non-null list. An empty list still writes a file with
		// only the header row.
		if (_ordenesListResult.ErrorCode == 0 &&
		    _ordenesListResult.ordenes != null) {

			string folder = Environment.GetFolderPath (Environment.SpecialFolder.Desktop);
			// The name has minute precision, and the StreamWriter path constructor overwrites an
			// existing file, so two exports in the same minute share one file.
			string fileName = "Ordenes" + DateTime.Now.ToString ("ddMM-yyyy-HHmm", CultureInfo.InvariantCulture) + ".csv";


			// The path is joined with a backslash, which is the Windows separator.
			using (StreamWriter writetext = new StreamWriter (folder + "\\" + fileName)) {				
				writetext.Write ("Fecha,");
				writetext.Write ("Hora,");
				writetext.Write ("CUIT Prestador,");
				writetext.Write ("Prestador,");
				writetext.Write ("Apellido Afiliado,");
				writetext.Write ("Nombre Afiliado,");
				writetext.Write ("Tipo Documento,");
				writetext.Write ("Numero Documento,");
				writetext.Write ("Obra Social,");
				writetext.Write ("Plan Obra Social,");
				writetext.Write ("Nro Autorizacion Colegio,");
				writetext.Write ("Nro Autorizacion OS,");
				writetext.Write ("Apellido Efector,");
				writetext.Write ("Nombre Efector,");
				writetext.Write ("Matricula Efector,");
				writetext.Write ("Apellido Prescriptor,");
				writetext.Write ("Nombre Prescriptor,");
				writetext.Write ("Matricula Prescriptor,");
				writetext.WriteLine ("Estado Orden");

				// Free-text fields go through csvField, while ids, numbers, dates and times are
				// written as they are.
				for (int i = 0; i < _ordenesListResult.ordenes.Count; i++) {
					writetext.Write (_ordenesListResult.ordenes [i].fecha + ",");
					writetext.Write (_ordenesListResult.ordenes [i].hora + ",");
					writetext.Write (_ordenesListResult.ordenes [i].entidad.cuit + ",");
					writetext.Write (csvField (_ordenesListResult.ordenes [i].entidad.razonSocial) + ",");
					writetext.Write (csvField (_ordenesListResult.ordenes [i].afiliado.apellido) + ",");
					writetext.Write (csvField (_ordenesListResult.ordenes [i].afiliado.nombre) + ",");
					writetext.Write (csvField (_ordenesListResult.ordenes [i].afiliado.tipoDocumento.descripcionTipoDocumento) + ",");
					writetext.Write (_ordenesListResult.ordenes [i].afiliado.numeroDocumento + ",");
					writetext.Write (csvField (_ordenesListResult.ordenes [i].afiliado.obraSocial.nombre) + ",");
					writetext.Write (csvField (_ordenesListResult.ordenes [i].afiliado.planObraSocial.nombrePlan) + ",");
					writetext.Write (_ordenesListResult.ordenes [i].nroAutorizacionInterno + ",");
					writetext.Write (_ordenesListResult.ordenes [i].nroAutorizacionObraSocial + ",");
					writetext.Write (csvField (_ordenesListResult.ordenes [i].medicoEfector.apellido) + ",");
					writetext.Write (csvField (_ordenesListResult.ordenes [i].medicoEfector.nombre) + ",");
					writetext.Write (_ordenesListResult.ordenes [i].medicoEfector.numeroMatricula + ",");
					// Without a prescriber, three empty fields are written so each row keeps the
					// header's 19 columns.
					if (_ordenesListResult.ordenes [i].medicoPrescriptor != null) {
						writetext.Write (csvField (_ordenesListResult.ordenes [i].medicoPrescriptor.apellido) + ",");
						writetext.Write (csvField (_ordenesListResult.ordenes [i].medicoPrescriptor.nombre) + ",");
						writetext.Write (_ordenesListResult.ordenes [i].medicoPrescriptor.numeroMatricula + ",");
					} else {
						writetext.Write (",");
						writetext.Write (",");
						writetext.Write (",");
					}
					// The last column ends the line with no trailing comma.
					writetext.WriteLine (csvField (_ordenesListResult.ordenes [i].estadoTransaccion.descripcionEstadoTransaccion));
				}
			}

			pnlComienzo.SetActive(false);
			mensajeArchivo.text = "Localice el archivo exportado en el escritorio de su PC. El nombre es: " + fileName;
			pnlFin.SetActive (true);
		} else {
			// On failure the server's ErrorMessage is shown in the same result panel instead of a
			// file name.
			pnlComienzo.SetActive (false);
			mensajeArchivo.text = "Error al exportar: " + _ordenesListResult.ErrorMessage;
			pnlFin.SetActive (true);
		}

		// The form stays visible behind the result panel in both branches.
		pnlCaller.SetActive (false);
		pnlActual.SetActive (true);
	}

	/// <summary>
	/// Wraps a value in quotes only when it contains a comma, a quote, CR or LF, and doubles any
	/// inner quotes. For example, Perez, Juan becomes "Perez, Juan", and a"b becomes "a""b". A null
	/// value is returned as null, so the caller's concatenation writes just the comma.
	/// </summary>
	static string csvField (string valor)
	{
		if (valor == null || valor.IndexOfAny (new char[] { ',', '"', '\r', '\n' }) == -1) {
			return valor;
		}
		return "\"" + valor.Replace ("\"", "\"\"") + "\"";
	}
}

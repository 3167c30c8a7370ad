/*
 * Drives an export screen: the user filters orders by date range, state, entity, doctor, obra
 * social and order-number range, sees a per-obra-social summary, then writes the matching orders
 * to a fixed-width text file on the desktop. Control runs through chained REST callbacks.
 * EnterForm → loadCombos → estadoTransacciones_Ok → exportaciones_Ok opens the screen with the
 * export history. btnBuscar_click → exportacionResumen_Ok shows the summary. btnExportar_click →
 * ordenes_Ok → exportacionAdd_Ok → setExported_ok writes the file, records the export and marks
 * the orders. The export steps reuse _jsonOrdenes, the _export* fields and _exportCantidad
 * captured by the last search.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Looks up RESTAccess, Authentication and menuControl on the scene object named "MainScreen", so
/// that object must exist with those components; every server call here is asynchronous and
/// continues in a callback method.
/// </summary>
public class ExportacionNew : MonoBehaviour, IClearMemory
{
    /// <summary>
    /// Deserialized responses are kept between callbacks; _estadoTransaccionesListResult is read
    /// again by btnBuscar_click to resolve state ids from combo text.
    /// </summary>
    exportacionesResumenListResult _exportacionesResumenListResult;
    exportacionesListResult _exportacionesListResult;
    ordenesExportListResult _ordenesExportListResult;
    estadoTransaccionesListResult _estadoTransaccionesListResult;

    /// <summary>
    /// Rows instantiated into the two grids; tracked so the clearGrid methods can destroy them
    /// before a redraw.
    /// </summary>
    private List<GameObject> _rowsExportacion;
    private List<GameObject> _rowsResumen;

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

    public GameObject pnlActual;
    public GameObject pnlComienzo;
    public GameObject pnlFinal;
    public GameObject pnlDatosExportacion;
    public GameObject pnlCaller;

    public GameObject pnlContainerExportaciones;
    public GameObject pnlContainerResumen;

    public GameObject prefabExportacion;
    public GameObject prefabResumen;

    public Text mensajeArchivo;

    public GameObject containerDatosExportacion;

    private RESTAccess restAccess;

    private Authentication _auth;

    /// <summary>
    /// Display text of the current filter for the summary header, set to "N/A" for each unused
    /// filter.
    /// </summary>
    private String _infoDesdeOrden;
    private String _infoHastaOrden;
    private String _infoDesdeFecha;
    private String _infoHastaFecha;
    private String _infoEstado;
    private String _infoEntidad;
    private String _infoMedico;
    private String _infoObraSocial;

    /// <summary>
    /// The same filter as values for the export record, with -1 or the sentinel dates for unused
    /// filters; copied into the exportacion built in ordenes_Ok.
    /// </summary>
    private long _exportDesdeOrden;
    private long _exportHastaOrden;
    private String _exportDesdeFecha;
    private String _exportHastaFecha;
    private int _exportEstado;
    private int _exportEntidad;
    private int _exportMedico;
    private int _exportObraSocial;

    /// <summary>
    /// Sum of the summary quantities, saved as cantidadOrdenes of the export record.
    /// </summary>
    private int _exportCantidad;

    /// <summary>
    /// JSON of the last search filter, posted unchanged to /OrdenesExport and /OrdenesSetExported
    /// so the file and the marked orders use the same filter.
    /// </summary>
    private String _jsonOrdenes;

    /// <summary>
    /// Name of the last file written, shown in the final success message.
    /// </summary>
    private String _fileName;

    /// <summary>
    /// Caches the services and hooks end-of-edit on both date inputs so that eight typed digits get
    /// slashes inserted.
    /// </summary>
    void Start()
    {
        restAccess = GameObject.Find("MainScreen").GetComponent<RESTAccess>();
        _auth = GameObject.Find("MainScreen").GetComponent<Authentication>();
        _rowsExportacion = new List<GameObject>();
        _rowsResumen = new List<GameObject>();

        txtFechaDesde.onEndEdit.AddListener(delegate
        {
            desdeFechaEndEdit();
        });

        txtFechaHasta.onEndEdit.AddListener(delegate
        {
            hastaFechaEndEdit();
        });
    }
    /// <summary>
    /// Hides every panel of this screen; pnlActual is shown again only when exportaciones_Ok runs
    /// at the end of the request chain started by loadCombos.
    /// </summary>
    public void EnterForm()
    {
        pnlComienzo.SetActive(false);
        pnlFinal.SetActive(false);
        pnlDatosExportacion.SetActive(false);
        pnlActual.SetActive(false);
        uiddEntidad.setText(string.Empty);
        uiddMedico.setText(string.Empty);
        uiddObraSocial.setText(string.Empty);
        clearAll();
        loadCombos();
    }
    /// <summary>
    /// Drops cached responses and destroys all grid rows; called from btnBack_click when leaving
    /// the screen.
    /// </summary>
    public void clearMemory()
    {
        _ordenesExportListResult = null;
        _exportacionesListResult = null;
        _exportacionesResumenListResult = null;
        _estadoTransaccionesListResult = null;
        clearGridExportacion();
        clearGridResumen();
    }
    /// <summary>
    /// Proceeds only if both dates validate, then fills three parallel sets from the form: the
    /// ordenBusqueda request, the _info* display texts and the _export* values.
    /// </summary>
    public void btnBuscar_click()
    {
        if (validateFields())
        {

            String tmpDesdeFecha = txtFechaDesde.text.Trim();
            String tmpHastaFecha = txtFechaHasta.text.Trim();
            if (tmpDesdeFecha != string.Empty)
            {
                _infoDesdeFecha = tmpDesdeFecha;
                // validateFields has already checked the exact dd/MM/yyyy format, so the slices
                // are safe: characters 6–9 (year), 3–4 (month) and 0–1 (day) are joined as
                // yyyyMMdd.
                tmpDesdeFecha = tmpDesdeFecha.Substring(6, 4) + tmpDesdeFecha.Substring(3, 2) + tmpDesdeFecha.Substring(0, 2);
                _exportDesdeFecha = tmpDesdeFecha;
            }
            else
            {
                // An empty start date is sent as "00000000"; AddRowExportacion recognises this
                // same value and shows it as N/A.
                tmpDesdeFecha = "00000000";
                _exportDesdeFecha = tmpDesdeFecha;
                _infoDesdeFecha = "N/A";
            }

            if (tmpHastaFecha != string.Empty)
            {
                _infoHastaFecha = tmpHastaFecha;
                tmpHastaFecha = tmpHastaFecha.Substring(6, 4) + tmpHastaFecha.Substring(3, 2) + tmpHastaFecha.Substring(0, 2);
                _exportHastaFecha = tmpHastaFecha;
            }
            else
            {
                // An empty end date is sent as "99999999", which AddRowExportacion likewise shows
                // as N/A.
                tmpHastaFecha = "99999999";
                _exportHastaFecha = tmpHastaFecha;
                _infoHastaFecha = "N/A";
            }

            ordenBusqueda _busqueda = new ordenBusqueda();
            _busqueda.fechaDesde = tmpDesdeFecha;
            _busqueda.fechaHasta = tmpHastaFecha;

            // An id of -1 from the dropdown is treated as no selection and is passed on as -1 both
            // to the request and to the export record.
            if (uiddEntidad.getId() != -1)
            {
                _busqueda.idEntidad = uiddEntidad.getId();
                _infoEntidad = uiddEntidad.getText();
                _exportEntidad = _busqueda.idEntidad;
            }
            else
            {
                _busqueda.idEntidad = -1;
                _infoEntidad = "N/A";
                _exportEntidad = -1;
            }

            // Indexes 0–4 are the five fixed entries added first in estadoTransacciones_Ok, so
            // their positions are stable; 5 and 6 map to fixed ids, and any later index is
            // resolved by its text.
            switch (cboEstado.value)
            {
                case 0:
                    _busqueda.idEstadoTransaccion = -1; //TODOS
                    break;
                case 1:
                    _busqueda.idEstadoTransaccion = -2; //TODOS LOS RECHAZOS
                    break;
                case 2:
                    _busqueda.idEstadoTransaccion = 1; //PENDIENTE SIN IMAGEN
                    break;
                case 3:
                    _busqueda.idEstadoTransaccion = 6; //PENDIENTE CON IMAGEN
                    break;
                case 4:
                    _busqueda.idEstadoTransaccion = -3; //TODOS LOS PENDIENTES
                    break;
                case 5:
                    _busqueda.idEstadoTransaccion = 3; //ACEPTADO
                    break;
                case 6:
                    _busqueda.idEstadoTransaccion = 4;
                    break;
                default:
                    // Matches the selected option text against the cached state list; the option
                    // was added from that same list, so a match is expected.
                    _busqueda.idEstadoTransaccion = _estadoTransaccionesListResult.estadoTransacciones.Find(e => e.descripcionEstadoTransaccion == cboEstado.options[cboEstado.value].text).id;
                    break;
            }

            // Keeps the id, including the negative group codes, for the export record, and the
            // visible caption for the header.
            _exportEstado = _busqueda.idEstadoTransaccion;
            _infoEstado = cboEstado.captionText.text;

            if (uiddMedico.getId() != -1)
            {
                _busqueda.idMedicoEfector = uiddMedico.getId();
                _infoMedico = uiddMedico.getText();
                _exportMedico = _busqueda.idMedicoEfector;

            }
            else
            {
                _busqueda.idMedicoEfector = -1;
                _infoMedico = "N/A";
                _exportMedico = -1;
            }

            if (uiddObraSocial.getId() != -1)
            {
                _busqueda.idObraSocial = uiddObraSocial.getId();
                _infoObraSocial = uiddObraSocial.getText();
                _exportObraSocial = _busqueda.idObraSocial;
            }
            else
            {
                _busqueda.idObraSocial = -1;
                _exportObraSocial = -1;
                _infoObraSocial = "N/A";
            }

            // Unparseable text does not stop the search: for example "12a" fails long.Parse and is
            // sent as "-1" and shown as N/A, just like an empty field.
            String nroOrdenDesde = txtNroOrdenDesde.text;
            if (nroOrdenDesde != string.Empty)
            {
                long tmpNroOrdenDesde = -1;
                try
                {
                    tmpNroOrdenDesde = long.Parse(nroOrdenDesde);
                    _infoDesdeOrden = nroOrdenDesde;
                    _exportDesdeOrden = tmpNroOrdenDesde;
                }
                catch (Exception)
                {
                    tmpNroOrdenDesde = -1;
                    _exportDesdeOrden = -1;
                    _infoDesdeOrden = "N/A";
                }
                // The request carries order numbers as strings, so the parsed value, or -1, is
                // converted back.
                _busqueda.nroOrdenDesde = tmpNroOrdenDesde.ToString();

            }
            else
            {
                _busqueda.nroOrdenDesde = "-1";
                _infoDesdeOrden = "N/A";
                _exportDesdeOrden = -1;
            }

            String nroOrdenHasta = txtNroOrdenHasta.text;
            if (nroOrdenHasta != string.Empty)
            {
                long tmpNroOrdenHasta = -1;
                try
                {
                    tmpNroOrdenHasta = long.Parse(nroOrdenHasta);
                    _infoHastaOrden = nroOrdenHasta;
                    _exportHastaOrden = tmpNroOrdenHasta;
                }
                catch (Exception)
                {
                    tmpNroOrdenHasta = -1;
                    _infoHastaOrden = "N/A";
                    _exportHastaOrden = -1;
                }
                _busqueda.nroOrdenHasta = tmpNroOrdenHasta.ToString();
            }
            else
            {
                _busqueda.nroOrdenHasta = "-1";
                _infoHastaOrden = "N/A";
                _exportHastaOrden = -1;
            }

            // The summary is drawn in exportacionResumen_Ok; the serialized filter stays in
            // _jsonOrdenes for the export steps.
            _jsonOrdenes = JsonConvert.SerializeObject(_busqueda);
            restAccess.POST("/OrdenesExportResumen", _jsonOrdenes, exportacionResumen_Ok);
        }
    }

    /// <summary>
    /// Shows the start panel while the orders are fetched; the file is written in ordenes_Ok using
    /// the filter from the last search.
    /// </summary>
    public void btnExportar_click()
    {
        pnlComienzo.SetActive(true);
        restAccess.POST("/OrdenesExport", _jsonOrdenes, ordenes_Ok);
    }

    /// <summary>
    /// Clears the inputs and reloads the combos, which re-runs the chain ending in
    /// exportaciones_Ok; that redraws the history and hides the summary panel.
    /// </summary>
    public void btnCancelarExportacion_click()
    {
        clearAll();
        loadCombos();
    }

    /// <summary>
    /// Frees cached data and grid rows, hides all of this screen's panels and returns to the
    /// calling panel.
    /// </summary>
    public void btnBack_click()
    {
        clearMemory();
        pnlActual.SetActive(false);
        pnlComienzo.SetActive(false);
        pnlFinal.SetActive(false);
        pnlDatosExportacion.SetActive(false);
        pnlCaller.SetActive(true);
    }

    /// <summary>
    /// Only an entry of exactly eight characters is reformatted: "12345678" becomes "12/34/5678"
    /// without any date check. Other lengths stay as typed and are judged by validateFields.
    /// </summary>
    private void desdeFechaEndEdit()
    {
        String tmpFechaDesde = txtFechaDesde.text.Trim();
        if (tmpFechaDesde.Length == 8)
        {
            txtFechaDesde.text = tmpFechaDesde.Substring(0, 2) + "/" + tmpFechaDesde.Substring(2, 2) + "/" + tmpFechaDesde.Substring(4, 4);
        }
    }
    private void hastaFechaEndEdit()
    {
        String tmpFechaHasta = txtFechaHasta.text.Trim();
        if (tmpFechaHasta.Length == 8)
        {
            txtFechaHasta.text = tmpFechaHasta.Substring(0, 2) + "/" + tmpFechaHasta.Substring(2, 2) + "/" + tmpFechaHasta.Substring(4, 4);
        }
    }

    /// <summary>
    /// Stores this component in menuControl._scriptActual before clearing the four text inputs.
    /// </summary>
    private void clearAll()
    {
        menuControl menuControl = GameObject.Find("MainScreen").GetComponent<menuControl>();
        menuControl._scriptActual = this;

        txtFechaDesde.text = string.Empty;
        txtFechaHasta.text = string.Empty;
        txtNroOrdenDesde.text = string.Empty;
        txtNroOrdenHasta.text = string.Empty;
    }

    /// <summary>
    /// The null check covers a call before Start has created the list.
    /// </summary>
    private void clearGridExportacion()
    {
        if (_rowsExportacion != null)
        {
            for (int i = 0; i < _rowsExportacion.Count; i++)
            {
                Destroy(_rowsExportacion[i]);
            }
            _rowsExportacion.Clear();
        }

    }

    private void clearGridResumen()
    {
        if (_rowsResumen != null)
        {
            for (int i = 0; i < _rowsResumen.Count; i++)
            {
                Destroy(_rowsResumen[i]);
            }
            _rowsResumen.Clear();
        }

    }

    /// <summary>
    /// Resets the three search dropdowns. When the logged user is an entity or a doctor, it presets
    /// the matching dropdown to the user's own name and id and makes it non-interactable. Then it
    /// requests the state list; the chain continues in estadoTransacciones_Ok.
    /// </summary>
    private void loadCombos()
    {
        uiddEntidad.setText(string.Empty);
        uiddMedico.setText(string.Empty);
        uiddObraSocial.setText(string.Empty);

        if (_auth.isEntidad())
        {
            uiddEntidad.setText(_auth.nombre());
            uiddEntidad.setId(_auth.getLoginInfo().idEntidad);
            uiddEntidad.setNotInteractable();
        }

        if (_auth.isMedico())
        {
            uiddMedico.setText(_auth.nombre());
            uiddMedico.setId(_auth.getLoginInfo().idMedico);
            uiddMedico.setNotInteractable();
        }

        restAccess.POST("/EstadoTransacciones", null, estadoTransacciones_Ok);
    }

    /// <summary>
    /// Row i sits 43 units below the previous one, matching the container height of rows × 43 set
    /// in exportacionResumen_Ok. The prefab must have children named lblObraSocial and lblCantidad.
    /// </summary>
    void AddRowResumen(int i, exportacionResumen exportacionResumen)
    {
        GameObject newGo = Instantiate(prefabResumen);
        newGo.transform.SetParent(pnlContainerResumen.transform);
        newGo.transform.localScale = new Vector3(1, 1, 1);
        RectTransform rt = newGo.GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(0, (-43) * i);
        // Zeroes the right offset so that the row's right edge lies on its anchor, keeping the
        // current top offset.
        rt.offsetMax = new Vector2(0, rt.offsetMax.y);

        Text lblObraSocial = rt.Find("lblObraSocial").GetComponent<Text>();
        Text lblCantidad = rt.Find("lblCantidad").GetComponent<Text>();

        lblObraSocial.text = exportacionResumen.obraSocial.nombre;
        lblCantidad.text = exportacionResumen.cantidad.ToString();

        _rowsResumen.Add(newGo);
    }

    /// <summary>
    /// Row i sits 190 units down, matching rows × 190 in exportaciones_Ok. Child Text objects are
    /// found by name, so the prefab must contain each of them.
    /// </summary>
    void AddRowExportacion(int i, exportacion exportacion)
    {
        GameObject newGo = Instantiate(prefabExportacion);
        newGo.transform.SetParent(pnlContainerExportaciones.transform);
        newGo.transform.localScale = new Vector3(1, 1, 1);
        RectTransform rt = newGo.GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(0, -190 * i);
        rt.offsetMax = new Vector2(0, rt.offsetMax.y);

        Text lblFechaHora = rt.Find("txtFechaHora").GetComponent<Text>();

        // ParseExact requires fechaHora to be exactly yyyyMMddHHmm; any other shape throws
        // FormatException.
        DateTime formatFechaHora = DateTime.ParseExact(exportacion.fechaHora, "yyyyMMddHHmm", CultureInfo.InvariantCulture);
        lblFechaHora.text = formatFechaHora.ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture);

        Text lblUsuario = rt.Find("txtUsuario").GetComponent<Text>();
        lblUsuario.text = exportacion.login.usuario;


        Text lblNroOrdenDesde = rt.Find("txtNroOrdenDesde").GetComponent<Text>();
        Text lblNroOrdenHasta = rt.Find("txtNroOrdenHasta").GetComponent<Text>();
        Text lblCantidad = rt.Find("txtCantidad").GetComponent<Text>();
        // -1 is the value btnBuscar_click stores for an empty or unparseable order number.
        if (exportacion.ordenDesde == -1)
        {
            lblNroOrdenDesde.text = "N/A";
        }
        else
        {
            lblNroOrdenDesde.text = exportacion.ordenDesde.ToString();
        }
        if (exportacion.ordenHasta == -1)
        {
            lblNroOrdenHasta.text = "N/A";
        }
        else
        {
            lblNroOrdenHasta.text = exportacion.ordenHasta.ToString();
        }
        lblCantidad.text = exportacion.cantidadOrdenes.ToString();


        Text lblDesdeFecha = rt.Find("txtDesdeFecha").GetComponent<Text>();
        Text lblHastaFecha = rt.Find("txtHastaFecha").GetComponent<Text>();

        // The sentinel dates written for empty date filters are shown as N/A; any other value must
        // be exact yyyyMMdd.
        if (exportacion.fechaDesde == "00000000")
        {
            lblDesdeFecha.text = "N/A";
        }
        else
        {
            DateTime formatFechaDesde = DateTime.ParseExact(exportacion.fechaDesde, "yyyyMMdd", CultureInfo.InvariantCulture);
            lblDesdeFecha.text = formatFechaDesde.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
        }
        if (exportacion.fechaHasta == "99999999")
        {
            lblHastaFecha.text = "N/A";
        }
        else
        {
            DateTime formatFechaHasta = DateTime.ParseExact(exportacion.fechaHasta, "yyyyMMdd", CultureInfo.InvariantCulture);
            lblHastaFecha.text = formatFechaHasta.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
        }

        Text lblEstado = rt.Find("txtEstado").GetComponent<Text>();
        Text lblEntidad = rt.Find("txtEntidad").GetComponent<Text>();
        Text lblMedico = rt.Find("txtMedico").GetComponent<Text>();
        Text lblObraSocial = rt.Find("txtObraSocial").GetComponent<Text>();
        // ordenes_Ok leaves entidad, medicoEfector and obraSocial null when those filters were
        // unused, and such references are shown as N/A.
        if (exportacion.estadoTransaccion != null)
        {
            lblEstado.text = exportacion.estadoTransaccion.descripcionEstadoTransaccion;
        }
        else
        {
            lblEstado.text = "N/A";
        }
        if (exportacion.entidad != null)
        {
            lblEntidad.text = exportacion.entidad.razonSocial;
        }
        else
        {
            lblEntidad.text = "N/A";
        }
        if (exportacion.medicoEfector != null)
        {
            lblMedico.text = exportacion.medicoEfector.apellido + ", " + exportacion.medicoEfector.nombre;
        }
        else
        {
            lblMedico.text = "N/A";
        }
        if (exportacion.obraSocial != null)
        {
            lblObraSocial.text = exportacion.obraSocial.nombre;
        }
        else
        {
            lblObraSocial.text = "N/A";
        }



        _rowsExportacion.Add(newGo);
    }

    /// <summary>
    /// Only non-empty dates are checked, with the exact pattern and the invariant culture, so a
    /// single-digit day or month fails. Both fields are always evaluated, so both labels are
    /// recoloured (red on failure, black on success) in one click; the result is false if either
    /// fails.
    /// </summary>
    private bool validateFields()
    {
        bool passed = true;
        if (txtFechaDesde.text != string.Empty)
        {
            DateTime tmpDate;
            bool result = false;
            result = DateTime.TryParseExact(txtFechaDesde.text, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out tmpDate);
            if (!result)
            {
                lblFechaDesde.color = Color.red;
                passed = false;
            }
            else
            {
                lblFechaDesde.color = Color.black;
            }
        }
        if (txtFechaHasta.text != string.Empty)
        {
            DateTime tmpDate;
            bool result = false;
            result = DateTime.TryParseExact(txtFechaHasta.text, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out tmpDate);

            if (!result)
            {
                lblFechaHasta.color = Color.red;
                passed = false;
            }
            else
            {
                lblFechaHasta.color = Color.black;
            }
        }
        return passed;
    }

    /// <summary>
    /// Rebuilds the state combo with five fixed entries first, whose indexes btnBuscar_click relies
    /// on. It then adds server states with an id above 2, except id 6. Even if the server call
    /// failed, the fixed entries are still added.
    /// </summary>
    private void estadoTransacciones_Ok(string results)
    {
        _estadoTransaccionesListResult = JsonConvert.DeserializeObject<estadoTransaccionesListResult>(results);

        cboEstado.options.Clear();
        cboEstado.options.Add(new Dropdown.OptionData("TODOS"));
        cboEstado.options.Add(new Dropdown.OptionData("TODOS LOS RECHAZOS"));
        cboEstado.options.Add(new Dropdown.OptionData("PENDIENTE SIN IMAGEN"));
        cboEstado.options.Add(new Dropdown.OptionData("PENDIENTE CON IMAGEN"));
        cboEstado.options.Add(new Dropdown.OptionData("TODOS LOS PENDIENTES"));

        if (_estadoTransaccionesListResult.ErrorCode == 0 && _estadoTransaccionesListResult.estadoTransacciones != null)
        {
            if (_estadoTransaccionesListResult.estadoTransacciones.Count > 0)
            {
                for (int i = 0; i < _estadoTransaccionesListResult.estadoTransacciones.Count; i++)
                {
                    if (_estadoTransaccionesListResult.estadoTransacciones[i].id > 2 && _estadoTransaccionesListResult.estadoTransacciones[i].id != 6)
                    {
                        cboEstado.options.Add(new Dropdown.OptionData(_estadoTransaccionesListResult.estadoTransacciones[i].descripcionEstadoTransaccion));
                    }
                }
            }
        }

        // Index 5 is the first entry after the fixed five, which btnBuscar_click maps to id 3.
        // RefreshShownValue updates the caption because the option list was edited directly.
        cboEstado.value = 5;
        cboEstado.RefreshShownValue();

        // Empty date fields in the history request; the response is handled by exportaciones_Ok,
        // which also reveals this screen.
        exportacionBusquedaRequest exportRequest = new exportacionBusquedaRequest();
        exportRequest.fechaDesde = "";
        exportRequest.fechaHasta = "";
        string json = JsonConvert.SerializeObject(exportRequest);
        restAccess.POST("/Exportaciones", json, exportaciones_Ok);
    }

    /// <summary>
    /// Fills the summary header with the current time, the _info* filter texts and the user name.
    /// It then rebuilds the summary grid and sums the quantities: rows of 3 and 5 give a total of
    /// 8, which is shown and kept in _exportCantidad. On an error code or a null list the header
    /// still appears, with a total of 0.
    /// </summary>
    private void exportacionResumen_Ok(string results)
    {
        RectTransform header = containerDatosExportacion.GetComponent<RectTransform>();

        Text lblFechaHora = header.Find("txtFechaHora").GetComponent<Text>();
        lblFechaHora.text = DateTime.Now.ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture);

        Text lblDesdeFecha = header.Find("txtDesdeFecha").GetComponent<Text>();
        lblDesdeFecha.text = _infoDesdeFecha;

        Text lblHastaFecha = header.Find("txtHastaFecha").GetComponent<Text>();
        lblHastaFecha.text = _infoHastaFecha;

        Text lblDesdeOrden = header.Find("txtNroOrdenDesde").GetComponent<Text>();
        lblDesdeOrden.text = _infoDesdeOrden;

        Text lblHastaOrden = header.Find("txtNroOrdenHasta").GetComponent<Text>();
        lblHastaOrden.text = _infoHastaOrden;

        Text lblEntidad = header.Find("txtEntidad").GetComponent<Text>();
        lblEntidad.text = _infoEntidad;

        Text lblMedico = header.Find("txtMedico").GetComponent<Text>();
        lblMedico.text = _infoMedico;

        Text lblEstado = header.Find("txtEstado").GetComponent<Text>();
        lblEstado.text = _infoEstado;

        Text lblObraSocial = header.Find("txtObraSocial").GetComponent<Text>();
        lblObraSocial.text = _infoObraSocial;

        Text lblUsuario = header.Find("txtUsuario").GetComponent<Text>();
        lblUsuario.text = _auth.nombre();


        clearGridResumen();
        _exportacionesResumenListResult = JsonConvert.DeserializeObject<exportacionesResumenListResult>(results);
        int total = 0;
        if (_exportacionesResumenListResult.ErrorCode == 0 && _exportacionesResumenListResult.exportacionesResumen != null)
        {
            var cantidadRows = _exportacionesResumenListResult.exportacionesResumen.Count;
            RectTransform containerRectTransform = pnlContainerResumen.GetComponent<RectTransform>();
            // The height is rows × 43, the same step AddRowResumen uses, so the scroll area fits
            // every row.
            containerRectTransform.sizeDelta = new Vector2(containerRectTransform.sizeDelta.x, cantidadRows * 43);

            for (int i = 0; i < _exportacionesResumenListResult.exportacionesResumen.Count; i++)
            {
                AddRowResumen(i, _exportacionesResumenListResult.exportacionesResumen[i]);
                total = total + _exportacionesResumenListResult.exportacionesResumen[i].cantidad;
            }
        }

        Text lbltotal = header.Find("txtCantidad").GetComponent<Text>();
        lbltotal.text = total.ToString();

        _exportCantidad = total;

        pnlDatosExportacion.SetActive(true);
    }

    /// <summary>
    /// Redraws the export history grid, then swaps the caller panel for this screen with only the
    /// main panel visible.
    /// </summary>
    private void exportaciones_Ok(string results)
    {
        clearGridExportacion();
        _exportacionesListResult = JsonConvert.DeserializeObject<exportacionesListResult>(results);
        if (_exportacionesListResult.ErrorCode == 0 && _exportacionesListResult.exportaciones != null)
        {
            var cantidadRows = _exportacionesListResult.exportaciones.Count;
            RectTransform containerRectTransform = pnlContainerExportaciones.GetComponent<RectTransform>();
            containerRectTransform.sizeDelta = new Vector2(containerRectTransform.sizeDelta.x, cantidadRows * 190);

            for (int i = 0; i < _exportacionesListResult.exportaciones.Count; i++)
            {
                AddRowExportacion(i, _exportacionesListResult.exportaciones[i]);
            }
        }
        pnlCaller.SetActive(false);
        pnlActual.SetActive(true);
        pnlComienzo.SetActive(false);
        pnlFinal.SetActive(false);
        pnlDatosExportacion.SetActive(false);
        // Select followed by ActivateInputField places the caret in the start-date input, ready
        // for typing.
        txtFechaDesde.Select();
        txtFechaDesde.ActivateInputField();
    }
    /// <summary>
    /// On ErrorCode 0 the file is written when the order list is not null, and the export is
    /// recorded either way. On error a message is shown. Both paths finish by keeping this screen
    /// visible.
    /// </summary>
    private void ordenes_Ok(string results)
    {
        _ordenesExportListResult = JsonConvert.DeserializeObject<ordenesExportListResult>(results);
        if (_ordenesExportListResult.ErrorCode == 0)
        {
            if (_ordenesExportListResult.ordenes != null)
            {
                //save file
                string folder = Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                // The name is a fixed prefix plus today's date as ddMMyy, so a second export on
                // the same day writes the same path, and StreamWriter(path) replaces an existing
                // file.
                _fileName = "PREAMB0037." + DateTime.Now.ToString("ddMMyy", CultureInfo.InvariantCulture);
                using (StreamWriter sw = new StreamWriter(folder + @"\" + _fileName))
                {
                    // Each order becomes one line of fixed-width fields built by padding: entity
                    // code to 7 with zeros, the barcode without its first two characters, and the
                    // prestación code right-padded with spaces to 8. PadLeft and PadRight only
                    // widen, so a longer value lengthens the line and shifts every later field.
                    for (int i = 0; i < _ordenesExportListResult.ordenes.Count; i++)
                    {
                        string row = "F";
                        row = row + _ordenesExportListResult.ordenes[i].entidad.codigoEntidad.PadLeft(7,'0');
                        row = row + _ordenesExportListResult.ordenes[i].codigoBarras.Substring(2);
                        row = row + "1"; //Todavía no entiendo qué es, pero siempre aparece un 1
                        row = row + _ordenesExportListResult.ordenes[i].codigoPrestacion.Trim().PadRight(8, ' ');
                        row = row + _ordenesExportListResult.ordenes[i].tipoOrden.codigoTipoOrden.Trim();
                        // Drops the first two characters of fecha.
                        row = row + _ordenesExportListResult.ordenes[i].fecha.Substring(2);
                        row = row + _ordenesExportListResult.ordenes[i].medicoEfector.numeroMatricula.Trim().PadLeft(7, '0');
                        row = row + _ordenesExportListResult.ordenes[i].obraSocial.codigoObraSocial.Trim().PadLeft(4, '0');
                        row = row + "100"; //Todavía no entiendo qué es, pero siempre aparece un 100
                        row = row + "100"; //Todavía no entiendo qué es, pero siempre aparece un 100
                        row = row + _ordenesExportListResult.ordenes[i].cantidad.ToString().Trim().PadLeft(3, '0');
                        // The amount is written in hundredths: 123.45 × 100 rounds to 12345
                        // (Math.Round also absorbs floating-point error such as 12344.999…), which
                        // pads to "00000012345". Math.Round rounds midpoints to even.
                        row = row + Math.Round(_ordenesExportListResult.ordenes[i].arancel * 100d).ToString("0").Trim().PadLeft(11, '0');
                        row = row + "          "; //Esto siempre va espacios en blanco
                        // The gravado flag is written as one character: S when true, N when false.
                        if (_ordenesExportListResult.ordenes[i].gravado)
                        {
                            row = row + "S";
                        }
                        else
                        {
                            row = row + "N";
                        }
                        // Credential and order number are concatenated first, then padded together
                        // as a single 16-character field.
                        row = row + (_ordenesExportListResult.ordenes[i].afiliado.credencial.Trim() + _ordenesExportListResult.ordenes[i].afiliado.nroOrden.Trim()).PadLeft(16, '0');
                        row = row + _ordenesExportListResult.ordenes[i].nroAutorizacionInterno.Trim().PadLeft(10, '0');
                        row = row + _ordenesExportListResult.ordenes[i].nroPreautorizacion.Trim().PadLeft(15, '0');
                        row = row + _ordenesExportListResult.ordenes[i].nroAutorizacionObraSocial.Trim().PadLeft(10, '0');
                        sw.WriteLine(row);
                    }
                }

            }

            //Save Export
            exportacion nuevaExportacion = new exportacion();
            // The record is built from the _export* values of the last search; optional references
            // are created only for used filters, so the others stay null and show as N/A in the
            // history grid.
            nuevaExportacion.cantidadOrdenes = _exportCantidad;
            if (_exportEntidad != -1)
            {
                nuevaExportacion.entidad = new entidad(_exportEntidad);
            }
            // Always set, including the negative group codes chosen in btnBuscar_click.
            nuevaExportacion.estadoTransaccion = new estadoTransaccion(_exportEstado);
            nuevaExportacion.fechaDesde = _exportDesdeFecha;
            nuevaExportacion.fechaHasta = _exportHastaFecha;
            nuevaExportacion.login = new login(_auth.getLoginInfo().idLogin);
            if (_exportMedico != -1)
            {
                nuevaExportacion.medicoEfector = new medico(_exportMedico);
            }
            if (_exportObraSocial != -1)
            {
                nuevaExportacion.obraSocial = new obraSocial(_exportObraSocial);
            }
            nuevaExportacion.ordenDesde = _exportDesdeOrden;
            nuevaExportacion.ordenHasta = _exportHastaOrden;

            string json = JsonConvert.SerializeObject(nuevaExportacion);
            // Continues in exportacionAdd_Ok.
            restAccess.POST("/Exportacion/Add", json, exportacionAdd_Ok);

        }
        else
        {
            // On server error the start panel closes and the final panel shows the server's
            // message.
            pnlComienzo.SetActive(false);
            mensajeArchivo.text = "Error al exportar: " + _ordenesExportListResult.ErrorMessage;
            pnlFinal.SetActive(true);
        }
        // Runs on both paths so that this screen stays visible.
        pnlCaller.SetActive(false);
        pnlActual.SetActive(true);
    }

    /// <summary>
    /// On success the same filter JSON marks the orders as exported. On failure the Add response
    /// itself is passed to setExported_ok so that its error message reaches the user.
    /// </summary>
    private void exportacionAdd_Ok(string result)
    {
        insertedResult _insertedResult = JsonConvert.DeserializeObject<insertedResult>(result);
        if (_insertedResult.ErrorCode == 0)
        {
            restAccess.POST("/OrdenesSetExported", _jsonOrdenes, setExported_ok);
        }
        else
        {
            setExported_ok(result);
        }
    }
    /// <summary>
    /// Receives either the /OrdenesSetExported response or a failed /Exportacion/Add response, both
    /// read as insertedResult; success names the file written to the desktop.
    /// </summary>
    private void setExported_ok(string result)
    {
        insertedResult _insertedResult = JsonConvert.DeserializeObject<insertedResult>(result);
        pnlComienzo.SetActive(false);
        mensajeArchivo.text = _insertedResult.ErrorCode == 0 ? "Localice el archivo exportado en el escritorio de su PC. El nombre es: " + _fileName : "Error al exportar: " + _insertedResult.ErrorMessage;
        pnlFinal.SetActive(true);
    }
}

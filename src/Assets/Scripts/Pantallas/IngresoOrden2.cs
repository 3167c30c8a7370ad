/*
 * Lets the user enter an order for one afiliado on a Unity screen, then posts it as JSON to the
 * REST service for authorization. The caller must call setAfiliado and setEntidad before
 * EnterForm. EnterForm resets state and starts a chain: /TiposTransacciones fills the first
 * dropdown, then /TiposOrdenes fills the second, and only then is this panel shown in place of the
 * caller. Prestaciones are picked through a search dialog, up to five, into _prestaciones, and the
 * grid shows each arancel and the total. The authorization reply opens either the rejected or the
 * next panel, and an audit record is posted when the reply carries a transaction id.
 */
using LCPrinter;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class IngresoOrden2 : MonoBehaviour, IClearMemory
{
    /// <summary>
    /// Indexed directly by cboTipoTransaccion.value, so the dropdown options must stay in the same
    /// order as this list.
    /// </summary>
    private tiposTransaccionesListResult _tiposTransaccionesListResult;
    private prestacionesListResult _prestacionesListResult;
    private tiposOrdenesListResult _tiposOrdenesListResult;
    private ordenResult _ordenResult;
    /// <summary>
    /// Holds the chosen prestaciones in display order, and both the grid rows and the order details
    /// are built from it in that order.
    /// </summary>
    private prestacionesList _prestaciones;
    /// <summary>
    /// Holds the instantiated grid rows so clearPrestacionesGrid can destroy them; a null list is
    /// skipped.
    /// </summary>
    private List<GameObject> _rows;
    private List<GameObject> _rowsDialog;

    private RESTAccess restAccess;
    private afiliado _afiliado;

    public InputField txtApellido;
    public InputField txtNombre;
    public InputField txtObraSocial;
    public InputField txtPlanObraSocial;
    public UIDropDownSearch uiddMedicosPrescriptores;
    public UIDropDownSearch uiddMedicosEfectores;
    public InputField txtCodigoPreautorizacion;
    public Dropdown cboTipoTransaccion;
    public Dropdown cboTipoOrden;
    public InputField txtCodigoPrestacion;
    public InputField txtDescripcionPrestacion;
    public GameObject pnlActual;
    public GameObject pnlCaller;
    public IngresoOrden3 pnlNext;
    public IngresoOrden5 pnlRechazada;
    public GameObject pnlDialogPrestaciones;
    public GameObject pnlShadow;
    public GameObject pnlDisableMenu;
    public GameObject pnlContainerPrestaciones;
    public GameObject pnlContainerPrestacionesDialog;
    public GameObject pnlError;
    public Text txtError;
    public GameObject row;
    public GameObject rowDialog;
    public Text txtTotal;
    public Dropdown chkIVA;

    /// <summary>
    /// Entity id, sent both in prestacion searches and in the order itself.
    /// </summary>
    int _idEntidad = 0;

    private prestacion _prestacionSeleccionada;

    private Authentication _auth;


    // Start is called before the first frame update
    void Start()
    {
        restAccess = GameObject.Find("MainScreen").GetComponent<RESTAccess>();
        _auth = GameObject.Find("MainScreen").GetComponent<Authentication>();
        // Changing the transaction type can toggle the incremento surcharge, so the grid and total
        // are recalculated. This also fires when tiposTransacciones_Ok resets the value, so
        // _prestaciones must exist by then.
        cboTipoTransaccion.onValueChanged.AddListener(delegate
        {
            reloadGrid();
        });
    }

    public void EnterForm()
    {
        // clearMemory sets _prestaciones to null, so the new lists below must be created before
        // loadCombos starts the chain that reloads the grid.
        clearAll();
        clearMemory();
        // Dereferences _afiliado and its obraSocial and planObraSocial, so setAfiliado must have
        // been called with all three set.
        txtApellido.text = _afiliado.apellido;
        txtNombre.text = _afiliado.nombre;
        txtObraSocial.text = _afiliado.obraSocial.nombre;
        txtPlanObraSocial.text = _afiliado.planObraSocial.nombrePlan;

        pnlError.SetActive(false);

        chkIVA.gameObject.SetActive(true);
        chkIVA.value = 0;
        chkIVA.RefreshShownValue();

        // Only a gravada obra social ('S') shows the IVA dropdown. Its value 0 means no choice
        // yet, and btnAutorizar_click rejects that, while value 1 means IVA applies.
        if (_afiliado.obraSocial.gravada != 'S')
        {
            chkIVA.gameObject.SetActive(false);
        }
        else
        {
            chkIVA.gameObject.SetActive(true);
        }


        _prestaciones = new prestacionesList();
        _rows = new List<GameObject>();
        _rowsDialog = new List<GameObject>();

        loadCombos();

        // An id of -1 means no médico is selected. The efector is required, but the prescriptor
        // may stay at "N/A".
        uiddMedicosEfectores.setText(string.Empty);
        uiddMedicosEfectores.setId(-1);

        uiddMedicosPrescriptores.setText("N/A");
        uiddMedicosPrescriptores.setId(-1);
        uiddMedicosPrescriptores.Select();
    }
    /// <summary>
    /// Also drops the last search result, because clearPrestacionesDialogGrid sets
    /// _prestacionesListResult to null.
    /// </summary>
    public void clearMemory()
    {
        _tiposTransaccionesListResult = null;
        _tiposOrdenesListResult = null;
        _prestacionesListResult = null;
        _prestaciones = null;
        clearPrestacionesGrid();
        clearPrestacionesDialogGrid();
    }
    public void setAfiliado(afiliado afiliado)
    {
        _afiliado = afiliado;
    }
    /// <summary>
    /// Restricts the efector search service to médicos of this entity, so it must be called before
    /// the user searches.
    /// </summary>
    public void setEntidad(int Entidad)
    {
        _idEntidad = Entidad;
        uiddMedicosEfectores.serviceURI = "/Medicos/Entidad/" + Entidad.ToString();
    }
    public void btnAutorizar_click()
    {
        // The checks run in this order and stop at the first failure, showing its message in
        // pnlError.
        if (uiddMedicosEfectores.getId() == -1)
        {
            txtError.text = "Debe seleccionar un médico efector";
            pnlError.SetActive(true);
            return;
        }
        if ((_afiliado.obraSocial.gravada == 'S')&&(chkIVA.value == 0))
        {
            txtError.text = "Debe seleccionar si aplica IVA o no";
            pnlError.SetActive(true);
            return;
        }
        if (_prestaciones.Count == 0)
        {
            txtError.text = "Debe cargar al menos una prestación";
            pnlError.SetActive(true);
            return;
        }
        pnlError.SetActive(false);

        orden orden = new orden();
        orden.id = 0;
        orden.ordenDetail = new ordenDetailList();
        orden.afiliado = _afiliado;
        orden.idEntidad = _idEntidad;
        orden.idEstado = 1;


        // Only a positive id is copied. The -1 case was already rejected above.
        if (uiddMedicosEfectores.getId()>0)
        {
            orden.idMedicoEfector = uiddMedicosEfectores.getId();
        }
        orden.idMedicoPrescriptor = -1;
        if (uiddMedicosPrescriptores.getId() > 0)
        {
            orden.idMedicoPrescriptor = uiddMedicosPrescriptores.getId();
        }
        // Both lookups assume the dropdown values still index into the loaded lists, which were
        // filled in the same order.
        orden.idTipoTransaccion = _tiposTransaccionesListResult.tiposTransacciones[cboTipoTransaccion.value].id;
        orden.idTipoOrden = _tiposOrdenesListResult.tiposOrdenes[cboTipoOrden.value].id;
        orden.nroPreautorizacion = txtCodigoPreautorizacion.text;

        for (int i = 0; i < _prestaciones.Count; i++)
        {
            ordenDetail ordenDetail = new ordenDetail();
            // The patient's share is importe times coseguro percent, raised by
            // porcentajeIncremento when the transaction type has incremento. For example, 1000 at
            // 20% gives 200, and with a 10% incremento it gives 220. reloadGrid uses the same
            // formula, so the two must stay in step.
            float arancel = _prestaciones[i].importePrestacion * (_prestaciones[i].porcentajeCoseguro / 100f);
            if (_tiposTransaccionesListResult.tiposTransacciones[cboTipoTransaccion.value].incremento)
            {
                arancel *= (1f + (_prestaciones[i].porcentajeIncremento / 100f));
            }

            ordenDetail.arancel = arancel;

            ordenDetail.cantidad = 1;
            ordenDetail.idPrestacion = _prestaciones[i].id;
            // Item numbers start at 1, following the order of _prestaciones.
            ordenDetail.nroItem = i + 1;
            orden.ordenDetail.Add(ordenDetail);
        }


        // The order is marked gravada only when the obra social is gravada and the user picked
        // option 1, and is otherwise 'N'.
        if ((_afiliado.obraSocial.gravada == 'S') && (chkIVA.value == 1))
        {
            orden.gravada = 'S';
        }else
        {
            orden.gravada = 'N';
        }



        string json = JsonConvert.SerializeObject(orden);


        // The reply arrives later through autorizacion_Ok, or through autorizacion_error if the
        // request fails.
        restAccess.POST("/Autorizacion", json, autorizacion_Ok, autorizacion_error);

    }
    public void btnAnterior_click()
    {
        btnBack_click();
    }
    public void btnAddPrestacion_click()
    {
        // When five prestaciones are already loaded, the click does nothing.
        if (_prestaciones.Count < 5)
        {
            txtCodigoPrestacion.text = string.Empty;
            txtDescripcionPrestacion.text = string.Empty;
            clearPrestacionesDialogGrid();
            pnlDialogPrestaciones.SetActive(true);
            pnlShadow.SetActive(true);
            pnlDisableMenu.SetActive(true);
            txtCodigoPrestacion.Select();
            txtCodigoPrestacion.ActivateInputField();
        }
    }
    public void btnRemovePrestacion_click(int index)
    {
        // The index was captured when the row was built. reloadGrid rebuilds every row, so the
        // rows after the removed one get new indexes.
        _prestaciones.RemoveAt(index);
        reloadGrid();
    }
    public void btnBuscarPrestacion_click()
    {
        string codigo = txtCodigoPrestacion.text.Trim();
        string descripcion = txtDescripcionPrestacion.text.Trim();
        string URI = String.Empty;
        // Searches only if at least one of the trimmed fields has text; otherwise the dialog stays
        // as it is.
        if ((descripcion != String.Empty) || (codigo != String.Empty))
        {
            URI = "/Prestaciones/Entidad/Buscar";
            busqueda busqueda = new busqueda();
            busqueda.id = _idEntidad;
            busqueda.codigo = codigo;
            busqueda.descripcion = descripcion;
            string json = JsonConvert.SerializeObject(busqueda);
            restAccess.POST(URI, json, prestaciones_Ok);
        }
    }
    public void btnSeleccionarPrestacion_click(int index)
    {
        txtCodigoPrestacion.text = string.Empty;
        txtDescripcionPrestacion.text = string.Empty;
        pnlDialogPrestaciones.SetActive(false);
        pnlShadow.SetActive(false);
        pnlDisableMenu.SetActive(false);
        // The index refers to the last search result, which must be read before
        // clearPrestacionesDialogGrid sets it to null below.
        _prestacionSeleccionada = _prestacionesListResult.prestaciones[index];
        _prestaciones.Add(_prestacionSeleccionada);
        clearPrestacionesDialogGrid();
        reloadGrid();
        uiddMedicosPrescriptores.Select();
    }
    public void btnBackDialogPrestacion_click()
    {
        txtCodigoPrestacion.text = string.Empty;
        txtDescripcionPrestacion.text = string.Empty;
        clearPrestacionesDialogGrid();
        pnlDialogPrestaciones.SetActive(false);
        pnlShadow.SetActive(false);
        pnlDisableMenu.SetActive(false);
        uiddMedicosPrescriptores.Select();
    }
    /// <summary>
    /// Leaves the screen and shows pnlCaller, discarding the prestaciones and the loaded lists.
    /// </summary>
    public void btnBack_click()
    {
        clearPrestacionesDialogGrid();
        clearPrestacionesGrid();
        clearMemory();
        pnlActual.SetActive(false);
        pnlCaller.SetActive(true);
    }

    private void clearAll()
    {
        // Registers this script as the current screen with the menuControl on MainScreen.
        menuControl menuControl = GameObject.Find("MainScreen").GetComponent<menuControl>();
        menuControl._scriptActual = this;
        pnlError.SetActive(false);
    }
    private void clearPrestacionesGrid()
    {
        if (_rows != null)
        {
            for (int i = 0; i < _rows.Count; i++)
            {
                Destroy(_rows[i]);
            }
            _rows.Clear();
        }
    }
    private void clearPrestacionesDialogGrid()
    {
        if (_rowsDialog != null)
        {
            for (int i = 0; i < _rowsDialog.Count; i++)
            {
                Destroy(_rowsDialog[i]);
            }
            _rowsDialog.Clear();
            // Dropping the search result together with its rows keeps a selection index from
            // pointing at a list that is no longer shown.
            _prestacionesListResult = null;
        }
    }
    private void loadCombos()
    {
        // Only the first request is sent here. Its handler sends the next request, and the panel
        // appears when the second reply arrives.
        restAccess.POST("/TiposTransacciones", null, tiposTransacciones_Ok);
    }
    private void AddRow(int i, string descripcion, string precio)
    {
        GameObject obj;

        obj = Instantiate(row);
        obj.transform.SetParent(pnlContainerPrestaciones.transform);
        obj.transform.localScale = new Vector3(1, 1, 1);

        RectTransform rt = obj.GetComponent<RectTransform>();
        // Rows are stacked 40 units apart downward from the top, so i = 2 sits at y = -80. Setting
        // offsetMax.x to 0 stretches the row to the container's right edge.
        rt.anchoredPosition = new Vector2(0, -40 * (i));
        rt.offsetMax = new Vector2(0, rt.offsetMax.y);

        Text desc;
        desc = rt.transform.Find("Descripcion").GetComponent<Text>();
        desc.text = descripcion;

        Text price;
        price = rt.transform.Find("Precio").GetComponent<Text>();
        price.text = precio;

        // A local copy is captured so that each listener keeps its own row index.
        int index = i;
        Button remove;
        remove = rt.transform.Find("FilaSelected/Remove").GetComponent<Button>();
        remove.onClick.AddListener(delegate { btnRemovePrestacion_click(index); });

        _rows.Add(obj);
    }
    private void AddRowDialog(int i, string codigo, string descripcion)
    {
        GameObject obj;

        obj = Instantiate(rowDialog);
        obj.transform.SetParent(pnlContainerPrestacionesDialog.transform);
        obj.transform.localScale = new Vector3(1, 1, 1);

        RectTransform rt = obj.GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(0, -40 * (i));
        rt.offsetMax = new Vector2(0, rt.offsetMax.y);

        Text lblCodigo;
        lblCodigo = rt.transform.Find("Codigo").GetComponent<Text>();
        lblCodigo.text = codigo;

        Text lblDescripcion;
        lblDescripcion = rt.transform.Find("Descripcion").GetComponent<Text>();
        lblDescripcion.text = descripcion;

        int index = i;
        Button select;
        select = rt.transform.Find("FilaSelected/Select").GetComponent<Button>();
        select.onClick.AddListener(delegate { btnSeleccionarPrestacion_click(index); });

        _rowsDialog.Add(obj);
    }
    private void reloadGrid()
    {

        clearPrestacionesGrid();
        int cantidad = _prestaciones.Count;
        RectTransform containerRectTransform;

        containerRectTransform = pnlContainerPrestaciones.GetComponent<RectTransform>();
        // The container height matches the 40-unit row spacing, so three rows give 120.
        containerRectTransform.sizeDelta = new Vector2(containerRectTransform.sizeDelta.x, cantidad * 40);

        // The grid total adds up the rounded-off arancel values before formatting, so it can
        // differ in the last cent from the sum of the shown prices.
        float total = 0;
        for (int i = 0; i < _prestaciones.Count; i++)
        {
            float arancel = _prestaciones[i].importePrestacion * (_prestaciones[i].porcentajeCoseguro / 100f);
            if (_tiposTransaccionesListResult.tiposTransacciones[cboTipoTransaccion.value].incremento)
            {
                arancel *= (1f + (_prestaciones[i].porcentajeIncremento / 100f));
            }

            total += arancel;
            string precio = arancel.ToString("0.00");

            // The code is padded with ten spaces and cut to ten characters, so "A12" becomes "A12"
            // plus seven spaces and longer codes are truncated. This keeps the descriptions
            // aligned.
            AddRow(i, (_prestaciones[i].codigoPrestacion + "          ").Substring(0, 10) + " " + _prestaciones[i].descripcionPrestacion, precio);
        }
        txtTotal.text = total.ToString("0.00");

    }
    private void tiposTransacciones_Ok(string results)
    {
        // The dropdown is cleared even when the reply has an error or no items, leaving it empty
        // with value 0.
        _tiposTransaccionesListResult = JsonConvert.DeserializeObject<tiposTransaccionesListResult>(results);
        cboTipoTransaccion.options.Clear();
        if ((_tiposTransaccionesListResult.ErrorCode == 0) &&
             (_tiposTransaccionesListResult.tiposTransacciones != null) &&
             (_tiposTransaccionesListResult.tiposTransacciones.Count > 0))
        {
            for (int i = 0; i < _tiposTransaccionesListResult.tiposTransacciones.Count; i++)
            {
                cboTipoTransaccion.options.Add(new Dropdown.OptionData(_tiposTransaccionesListResult.tiposTransacciones[i].descripcionTipoTransaccion));
            }
        }
        cboTipoTransaccion.value = 0;
        cboTipoTransaccion.RefreshShownValue();
        // Requested only after the transaction types have loaded, so the two lists arrive one
        // after the other.
        restAccess.POST("/TiposOrdenes", null, tiposOrdenes_Ok);
    }
    private void tiposOrdenes_Ok(string results)
    {
        _tiposOrdenesListResult = JsonConvert.DeserializeObject<tiposOrdenesListResult>(results);
        cboTipoOrden.options.Clear();
        if ((_tiposOrdenesListResult.ErrorCode == 0) &&
             (_tiposOrdenesListResult.tiposOrdenes != null) &&
             (_tiposOrdenesListResult.tiposOrdenes.Count > 0))
        {
            for (int i = 0; i < _tiposOrdenesListResult.tiposOrdenes.Count; i++)
            {
                cboTipoOrden.options.Add(new Dropdown.OptionData(_tiposOrdenesListResult.tiposOrdenes[i].descripcionTipoOrden));
            }
        }
        // Selects the option at index 5 as the default order type.
        cboTipoOrden.value = 5;
        cboTipoOrden.RefreshShownValue();
        // The screen is swapped in only here, after both dropdowns have been filled.
        pnlCaller.SetActive(false);
        pnlActual.SetActive(true);
    }
    private void prestaciones_Ok(string results)
    {
        // The old dialog rows are removed before parsing, so a failed or empty search leaves the
        // dialog empty.
        clearPrestacionesDialogGrid();
        _prestacionesListResult = JsonConvert.DeserializeObject<prestacionesListResult>(results);
        if ((_prestacionesListResult.ErrorCode == 0) && (_prestacionesListResult.prestaciones != null))
        {
            int cantidad = _prestacionesListResult.prestaciones.Count;
            RectTransform containerRectTransform;

            containerRectTransform = pnlContainerPrestacionesDialog.GetComponent<RectTransform>();
            // Sizes the dialog container to the number of results at 40 units per row, the same
            // spacing AddRowDialog uses.
            containerRectTransform.sizeDelta = new Vector2(containerRectTransform.sizeDelta.x, cantidad * 40);
            for (int i = 0; i < _prestacionesListResult.prestaciones.Count; i++)
            {
                AddRowDialog(i, _prestacionesListResult.prestaciones[i].codigoPrestacion, _prestacionesListResult.prestaciones[i].descripcionPrestacion);
            }
            return;
        }
    }

    private void autorizacion_error(string results)
    {
        // Shows the raw message both in the log and to the user. autorizacion_Ok also calls this
        // with the server's ErrorMessage.
        Debug.Log(results);
        txtError.text = "Error al autorizar: " + results;
        pnlError.SetActive(true);
        return;
    }

    private void autorizacion_Ok(string results)
    {
        _ordenResult = JsonConvert.DeserializeObject<ordenResult>(results);


        if (_ordenResult.ErrorCode == 0)
        {

            // A transaction state of 2 opens the rejected panel. Any other state opens pnlNext,
            // which gets this panel as its caller so the user can come back.
            if (_ordenResult.estadoTransaccion.id == 2)
            {
                pnlRechazada.setOrden(_ordenResult);
                pnlRechazada.EnterForm();
            }
            else
            {
                pnlNext.setOrden(_ordenResult);
                pnlNext.pnlCaller = pnlActual;
                pnlNext.EnterForm(false);
            }
        }
        else
        {
            autorizacion_error(_ordenResult.ErrorMessage);
        }

        // The audit record is sent whenever the reply carries an id other than -1, including
        // replies whose ErrorCode is nonzero. It records the transaction id, the current login and
        // the transaction state.
        if (_ordenResult.id != -1)
        {
            auditoria auditoria = new auditoria();
            auditoria.idTransaccion = _ordenResult.id;
            auditoria.idLogin = _auth.getLoginInfo().idLogin;
            auditoria.idEstadoTransaccion = _ordenResult.estadoTransaccion.id;

            string json = JsonConvert.SerializeObject(auditoria);
            restAccess.POST("/Auditoria/Add", json, auditoria_Ok);
        }
    }
    /// <summary>
    /// The audit reply is ignored.
    /// </summary>
    private void auditoria_Ok(string results)
    {
    }

}

/*
 * Fills a detail view of one order: input fields for the header and a grid with one instantiated
 * row per service. setOrden must be called before EnterForm. EnterForm destroys the rows left from
 * the previous order, sizes the container to the new row count and adds rows at 40-unit steps.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.EventSystems;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.Events;
using LCPrinter;
using UnityEngine.SceneManagement;
using UnityEngine.Assertions;
using UnityEngine.Scripting;

public class OrdenConsulta : MonoBehaviour
{

    private ordenResult _ordenResult;
    /// <summary>
    /// Rows created by AddRow, kept so that clearGrid can destroy them on the next EnterForm;
    /// created in Start, and clearGrid tolerates it still being null.
    /// </summary>
    private List<GameObject> _rows;

    public InputField txtfechaHora;
    public InputField txtEntidad;
    public InputField txtMedico;
    public InputField txtMatricula;
    public InputField txtAfiliado;
    public InputField txtTelefono;
    public InputField txtDNI;
    public InputField txtSexo;
    public InputField txtObraSocial;
    public InputField txtPlanObraSocial;
    public InputField txtNroOrden;
    public InputField txtNroAutorizacionObraSocial;
    public InputField txtNroPreautorizacion;
    public GameObject pnlContainer;
    public GameObject row;

    void Start()
    {
        _rows = new List<GameObject>();
    }

    public void EnterForm()
    {
        clearGrid();

        txtAfiliado.text = _ordenResult.afiliado.apellido + ", " + _ordenResult.afiliado.nombre;
        txtDNI.text = _ordenResult.afiliado.numeroDocumento;
        // Only 'M' maps to MASCULINO; every other value shows FEMENINO.
        txtSexo.text = _ordenResult.afiliado.sexo == 'M' ? "MASCULINO" : "FEMENINO";
        txtEntidad.text = _ordenResult.entidad.razonSocial;
        // Short form with a two-digit year: fecha as yyyyMMdd and hora as HHmm become dd/MM/yy
        // HH:mm.
        string dataFecha = _ordenResult.fecha.Substring(6, 2) + "/" + _ordenResult.fecha.Substring(4, 2) + "/"
             + _ordenResult.fecha.Substring(2, 2) + " " + _ordenResult.hora.Substring(0, 2) + ":" + _ordenResult.hora.Substring(2, 2);

        txtfechaHora.text = dataFecha;
        txtMedico.text = _ordenResult.medicoEfector.apellido + ", " + _ordenResult.medicoEfector.nombre;
        txtMatricula.text = _ordenResult.medicoEfector.numeroMatricula;
        txtNroOrden.text = "" + _ordenResult.nroAutorizacionInterno;
        txtNroAutorizacionObraSocial.text = _ordenResult.nroAutorizacionObraSocial;
        txtNroPreautorizacion.text = _ordenResult.nroPreautorizacion;
        txtTelefono.text = _ordenResult.afiliado.telefono;
        txtObraSocial.text = _ordenResult.afiliado.obraSocial.nombre;
        txtPlanObraSocial.text = _ordenResult.afiliado.planObraSocial.nombrePlan;

        /* Prestaciones */
        int rows = _ordenResult.ordenDetail.Count;
        RectTransform rt = pnlContainer.GetComponent<RectTransform>();
        // The height is the row count times 40, matching the 40-unit step in AddRow, so three rows
        // need 120.
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, (rows * 40));

        for (int i = 0; i < _ordenResult.ordenDetail.Count; i++)
        {
            AddRow(i, _ordenResult.ordenDetail[i].prestacion.codigoPrestacion, _ordenResult.ordenDetail[i].prestacion.descripcionPrestacion, _ordenResult.ordenDetail[i].arancel);
        }
    }

    public void setOrden(ordenResult ordenResult)
    {
        _ordenResult = ordenResult;
    }

    private void clearGrid()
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

    void AddRow(int i, string codigo, string descripcion, float precio)
    {
        GameObject GO = Instantiate(row);

        GO.transform.SetParent(pnlContainer.transform);
        // SetParent keeps world scale by default, so the local scale is reset to 1 to match the
        // template's size inside the container.
        GO.transform.localScale = new Vector3(1f, 1f, 1f);

        RectTransform rt = GO.GetComponent<RectTransform>();
        // Row i sits 40 units below row i-1; an offsetMax x of 0 pins the row's right edge to the
        // container.
        rt.anchoredPosition = new Vector2(0, -40 * i);
        rt.offsetMax = new Vector2(0, rt.offsetMax.y);

        // The row template needs direct children named Codigo, Descripcion and Precio; otherwise
        // Find returns null and GetComponent throws.
        Text _codigo = rt.Find("Codigo").GetComponent<Text>();
        _codigo.text = codigo;

        Text _descripcion = rt.Find("Descripcion").GetComponent<Text>();
        _descripcion.text = descripcion;

        Text _precio = rt.Find("Precio").GetComponent<Text>();
        _precio.text = precio.ToString("0.00");

        _rows.Add(GO);
    }
}

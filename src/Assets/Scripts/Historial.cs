/*
 * Shows the audit trail of one order. setOrden stores the order, and EnterForm clears the grid and
 * posts /Auditoria/{id}; setOrden must run first, because EnterForm reads _ordenResult.id.
 * auditoria_Ok then formats each entry's date and time and adds one row per entry, coloured by its
 * state id.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Historial : MonoBehaviour
{
    private ordenResult _ordenResult;
    private List<GameObject> _rows;

    public GameObject pnlContainer;
    public GameObject row;

    private RESTAccess restAccess;

    void Start()
    {
        _rows = new List<GameObject>();
        restAccess = GameObject.Find("MainScreen").GetComponent<RESTAccess>();
    }

    public void EnterForm()
    {
        clearGrid();
        restAccess.POST("/Auditoria/" + _ordenResult.id.ToString(), null, auditoria_Ok);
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

    /// <summary>
    /// Row i sits 40 units down, matching rows × 40 in auditoria_Ok. The user name goes to the
    /// "Descripcion" label. State id 1 is blue, 3 is green, and 2 or any id above 3 is red; any
    /// other id keeps the prefab colour.
    /// </summary>
    private void AddRow(int i, String fecha, String usuario, String estado, int idEstado)
    {
        GameObject newGo = Instantiate(row);
        newGo.transform.SetParent(pnlContainer.transform);
        newGo.transform.localScale = new Vector3(1, 1, 1);
        RectTransform rt = newGo.GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(0, -40 * i);
        rt.offsetMax = new Vector2(0, rt.offsetMax.y);

        Text lblFechaHora = rt.Find("FechaHora").GetComponent<Text>();
        lblFechaHora.text = fecha;

        Text lblDescripcion = rt.Find("Descripcion").GetComponent<Text>();
        lblDescripcion.text = usuario;

        Text lblEstado = rt.Find("Estado").GetComponent<Text>();
        lblEstado.text = estado;
        if (idEstado == 1) //PENDIENTE SIN IMAGEN - AZUL
        {
            lblEstado.color = Color.blue;
        }
        if (idEstado == 2 || (idEstado > 3)) //RECHAZO - ROJO
        {
            lblEstado.color = Color.red;
        }
        if (idEstado == 3) //ACEPTADO - VERDE
        {
            lblEstado.color = new Color32(0, 170, 80, 255);
        }

        _rows.Add(newGo);
    }

    private void auditoria_Ok(string results)
    {
        auditoriaResult _auditoriaResult = JsonConvert.DeserializeObject<auditoriaResult>(results);

        var cantidadRows = _auditoriaResult.items.Count;
        RectTransform containerRectTransform = pnlContainer.GetComponent<RectTransform>();
        containerRectTransform.sizeDelta = new Vector2(containerRectTransform.sizeDelta.x, cantidadRows * 40);

        for (int i = 0; i < _auditoriaResult.items.Count; i++)
        {
            // Takes characters 6–7, 4–5 and 2–3 of fecha and 0–1 and 2–3 of hora; for a yyyyMMdd
            // fecha and an HHmm hora this yields dd/MM/yy HH:mm.
            var fechaHora = _auditoriaResult.items[i].fecha.Substring(6, 2) + "/" + _auditoriaResult.items[i].fecha.Substring(4, 2) + "/" + _auditoriaResult.items[i].fecha.Substring(2, 2) + " " + _auditoriaResult.items[i].hora.Substring(0, 2) + ":" + _auditoriaResult.items[i].hora.Substring(2, 2);
            AddRow(i, fechaHora, _auditoriaResult.items[i].login.nombre.ToUpper(), _auditoriaResult.items[i].estadoTransaccion.descripcionEstadoTransaccion, _auditoriaResult.items[i].estadoTransaccion.id);
        }

    }
}

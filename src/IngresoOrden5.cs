/*
 * Shows an order's system message on an observation panel. A caller passes the order with setOrden
 * before EnterForm, which disables the menu and swaps panels. NuevaOrden_click clears the order,
 * restores the menu and reopens the IngresoOrden entry form.
 */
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

public class IngresoOrden5 : MonoBehaviour, IClearMemory
{
    private ordenResult _ordenResult;
    public Text lblObservacion;

    public GameObject pnlActual;
    public GameObject pnlCaller;

    public GameObject pnlMenu;
    public GameObject mnuDisabled;

    public IngresoOrden ingresoOrden;

    /* Inicializa Panel Observación */
    public void EnterForm()
    {

        mnuDisabled.SetActive(true);
        // _ordenResult must have been set through setOrden; after clearMemory this line throws.
        lblObservacion.text = _ordenResult.mensajeSistema;

        pnlMenu.SetActive(false);
        pnlActual.SetActive(true);
        pnlCaller.SetActive(false);

    }
    public void clearMemory()
    {
        _ordenResult = null;
    }
    public void setOrden(ordenResult ordenResult)
    {
        _ordenResult = ordenResult;
    }
    public void NuevaOrden_click()
    {
        clearMemory();
        mnuDisabled.SetActive(false);
        pnlActual.SetActive(false);
        pnlMenu.SetActive(true);
        ingresoOrden.EnterForm();
    }
}

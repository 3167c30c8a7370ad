/*
 * Handles the side menu: it reads which button was clicked, highlights that button's Light image,
 * hides every panel, clears the scripts' state and opens the chosen screen. The menu path depends
 * on the logged-in role, read from the Authentication component on MainScreen found in Start. The
 * highlighted path is kept in _lastSelectedOption so clearOptions can restore its color.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.EventSystems;

using System.Net.Sockets;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.Events;

public class menuControl : MonoBehaviour
{
    private Authentication _auth;

    public GameObject _pnlOrdenConsulta;
    public GameObject _pnlAuditoria;
    public GameObject _pnlIngresoOrden;
    public GameObject _pnlIngresoOrden2;
    public GameObject _pnlIngresoOrden3;
    public GameObject _pnlExportacion;

    public GameObject _mnuOperacionesFull;
    public GameObject _mnuOperacionesAuditoria;

    public Color _selectedColor;
    public Color _unselectedColor;

    /// <summary>
    /// Script of the screen opened last; hideAll nulls it and each open handler sets it again.
    /// </summary>
    public IClearMemory _scriptActual;

    /// <summary>
    /// Full scene path of the highlighted Light object, or empty when none is highlighted.
    /// </summary>
    public string _lastSelectedOption = string.Empty;

    private void Start()
    {
        _auth = GameObject.Find("MainScreen").GetComponent<Authentication>();
    }

    public void pnlAuditoria_click()
    {
        hideAll();
        Auditoria pnlAuditoria = GameObject.Find("MainScreen").GetComponent<Auditoria>();
        _scriptActual = pnlAuditoria;
        pnlAuditoria.EnterForm();

    }
    public void pnlIngresoOrden_click()
    {
        hideAll();
        IngresoOrden pnlIngresoOrden = GameObject.Find("MainScreen").GetComponent<IngresoOrden>();
        _scriptActual = pnlIngresoOrden;

        // The logged-in entity id is handed over before EnterForm, so the form opens for that
        // entity.
        pnlIngresoOrden.setEntidad(_auth.getLoginInfo().idEntidad);
        pnlIngresoOrden.EnterForm();
    }

    public void pnlEscaneo_click()
    {
        // Opens the external scan application with the system's default handler; no panel is
        // shown.
        Application.OpenURL("http://scan-portal.example/picscan/picscan.application");
    }

    public void pnlExportacion_click()
    {
        hideAll();

        ExportacionNew _exportacion = GameObject.Find("MainScreen").GetComponent<ExportacionNew>();
        _scriptActual = _exportacion;

        _exportacion.EnterForm();
    }

    public void menuOptionClick()
    {
        // The name of the clicked button's GameObject selects the switch case below.
        string buttonClicked = EventSystem.current.currentSelectedGameObject.name;
        
        clearOptions();
        Image img;

        string _mnu = string.Empty;

        // Checks run in sequence and later matches override earlier ones, so a user who is both
        // entidad and medico gets mnuAuditoria; if no role matches, _mnu stays empty and the
        // highlight path below doesn't resolve.
        if (_auth.isSupervisor())
        {
            _mnu = "mnuFull";
        }

        if (_auth.isColegio())
        {
            _mnu = "mnuColegio";
        }

        if (_auth.isEntidad())
        {
            _mnu = "mnuFull";
        }

        if (_auth.isMedico())
        {
            _mnu = "mnuAuditoria";
        }

        switch (buttonClicked)
        {
            case "ordenDeConsulta":
                _lastSelectedOption = @"MainScreen/MainArea/menuPanel/" + _mnu + "/" + buttonClicked + @"/Light";
                // GameObject.Find only sees active objects, so the Light child must be active or
                // GetComponent throws.
                img = GameObject.Find(_lastSelectedOption).GetComponent<Image>();
                img.color = _selectedColor;
                pnlIngresoOrden_click();
                break;
            case "auditoria":
                _lastSelectedOption = @"MainScreen/MainArea/menuPanel/" + _mnu + "/" + buttonClicked + @"/Light";
                img = GameObject.Find(_lastSelectedOption).GetComponent<Image>();
                img.color = _selectedColor;
                pnlAuditoria_click();
                break;
            case "escaneo":
                _lastSelectedOption = @"MainScreen/MainArea/menuPanel/" + _mnu + "/" + buttonClicked + @"/Light";
                img = GameObject.Find(_lastSelectedOption).GetComponent<Image>();
                img.color = _selectedColor;
                pnlEscaneo_click();
                break;
            case "exportacion":
                _lastSelectedOption = @"MainScreen/MainArea/menuPanel/" + _mnu + "/" + buttonClicked + @"/Light";
                img = GameObject.Find(_lastSelectedOption).GetComponent<Image>();
                img.color = _selectedColor;
                pnlExportacion_click();
                break;
            // Logout leaves no option highlighted, so clearOptions has nothing to reset
            // afterwards.
            case "logout":
                _lastSelectedOption = string.Empty;
                hideAll();
                _auth.Logout();
                break;
        }
    }

    public void clearOptions()
    {
        if (_lastSelectedOption != string.Empty)
        {
            Image img = GameObject.Find(_lastSelectedOption).GetComponent<Image>();
            img.color = _unselectedColor;
        }
    }

    /// <summary>
    /// Clears the scripts' state and hides all six panels, so only the screen opened next is
    /// visible.
    /// </summary>
    private void hideAll()
    {
        if (_scriptActual != null)
        {
            _scriptActual = null;
        }
        clearMemoryAll();
        _pnlAuditoria.SetActive(false);
        _pnlOrdenConsulta.SetActive(false);
        _pnlIngresoOrden.SetActive(false);
        _pnlIngresoOrden2.SetActive(false);
        _pnlIngresoOrden3.SetActive(false);
        _pnlExportacion.SetActive(false);
    }

    /// <summary>
    /// Calls clearMemory on the Auditoria, IngresoOrden, IngresoOrden2 and IngresoOrden3 scripts,
    /// all found on MainScreen.
    /// </summary>
    private void clearMemoryAll()
    {
        Auditoria pnlAuditoria = GameObject.Find("MainScreen").GetComponent<Auditoria>();
        pnlAuditoria.clearMemory();

        IngresoOrden pnlIngresoOrden = GameObject.Find("MainScreen").GetComponent<IngresoOrden>();
        pnlIngresoOrden.clearMemory();

        IngresoOrden2 pnlIngresoOrden2 = GameObject.Find("MainScreen").GetComponent<IngresoOrden2>();
        pnlIngresoOrden2.clearMemory();

        IngresoOrden3 pnlIngresoOrden3 = GameObject.Find("MainScreen").GetComponent<IngresoOrden3>();
        pnlIngresoOrden3.clearMemory();
    }
}

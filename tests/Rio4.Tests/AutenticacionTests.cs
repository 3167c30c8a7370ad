/*
 * Checks log in on the Login panel, the menu each role receives and its highlighted options, log
 * out, the escaneo link and Tab focus order. Tests that do not call Ingresar work on the Login
 * panel, which starts with txtUsuario selected. Registro returns the log of what the commands did,
 * so tests can check which requests and URL calls happened.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// Log in, menu and log out, escaneo, tab order.
public class AutenticacionTests : Prueba
{
    [Theory]
    [InlineData("colegio", "Colegio Medico", "mnuColegio")]
    [InlineData("sanmartin", "CLINICA SAN MARTIN", "mnuFull")]
    [InlineData("perez", "PEREZ, JUAN", "mnuAuditoria")]
    [InlineData("supervisor", "Supervisor San Martin", "mnuFull")]
    public void Cada_rol_recibe_su_menu_y_su_nombre(string usuario, string nombre, string menu)
    {
        Ingresar(usuario);

        Assert.Equal(nombre, Texto("menuPanel/txtUserName"));
        Assert.True(Visible("menuPanel/" + menu));
        // Exactly one of the three menu groups is visible for a role.
        Assert.Equal(1, new[] { "mnuColegio", "mnuFull", "mnuAuditoria" }.Count(m => Visible("menuPanel/" + m)));
        Assert.True(Visible("Inicio"));
        Assert.False(Visible("Login"));
    }

    [Fact]
    public void Una_contraseña_errada_con_Enter_muestra_WrongLogin()
    {
        // Enter submits like the Ingresar button; a wrong password plays WrongLogin and leaves
        // focus on the password field.
        Do("type Login/txtUsuario colegio", "type Login/txtContraseña otra", "key Return");

        Assert.Equal("WrongLogin", En<Animator>("Login/Panel").currentState);
        // Carriage returns are dropped so the expected text matches whatever line endings the dump
        // uses.
        Assert.Contains("  Panel: (plays WrongLogin)\n  txtUsuario: colegio\n  txtContraseña: otra (focused)\n", Do("show").Replace("\r", ""));
        Assert.True(Visible("Login"));
        Assert.False(Visible("menuPanel"));
    }

    [Fact]
    public void Un_campo_vacio_no_envia_nada()
    {
        // With the password empty no UserAuthentication request appears in the log, yet the panel
        // still plays WrongLogin.
        string registro = Registro("type Login/txtUsuario colegio", "call Authentication.btnIngresar_click");

        Assert.DoesNotContain("UserAuthentication", registro);
        Assert.Equal("WrongLogin", En<Animator>("Login/Panel").currentState);
    }

    [Fact]
    public void Las_opciones_se_iluminan_y_abren_su_pantalla_y_tras_salir_otro_rol_usa_su_menu()
    {
        menuControl menu = Scene.Get<menuControl>();
        Ingresar("supervisor");
        Do("click menuPanel/mnuFull/auditoria");
        Assert.True(Visible("Auditoria"));
        // An opened option's Light image takes the menu's selected color; opening another option,
        // or going back to Inicio, returns it to the unselected color.
        Assert.Equal(menu._selectedColor, En<Image>("menuPanel/mnuFull/auditoria/Light").color);

        Do("click menuPanel/mnuFull/ordenDeConsulta");
        Assert.True(Visible("IngresoOrden"));
        Assert.False(Visible("Auditoria"));
        Assert.Equal(menu._unselectedColor, En<Image>("menuPanel/mnuFull/auditoria/Light").color);
        Do("call IngresoOrden.Back_click");
        Assert.True(Visible("Inicio"));
        Assert.Equal(menu._unselectedColor, En<Image>("menuPanel/mnuFull/ordenDeConsulta/Light").color);

        // Logging out hides the open screen and clears the supervisor role, and the next log in as
        // colegio gets its own menu.
        Do("click menuPanel/mnuFull/logout");
        Assert.True(Visible("Login"));
        Assert.False(Visible("IngresoOrden"));
        Assert.False(Scene.Get<Authentication>().isSupervisor());

        Ingresar("colegio");
        Do("click menuPanel/mnuColegio/exportacion");
        Assert.True(Visible("ExportacionNew"));
        Assert.Equal(menu._selectedColor, En<Image>("menuPanel/mnuColegio/exportacion/Light").color);
    }

    [Fact]
    public void Escaneo_abre_la_direccion_de_picscan()
    {
        Ingresar("sanmartin");

        string registro = Registro("click menuPanel/mnuFull/escaneo");

        Assert.Contains("Application.OpenURL: http://scan-portal.example/picscan/picscan.application", registro);
    }

    [Fact]
    public void Tab_y_Shift_Tab_recorren_el_panel()
    {
        // With two fields, Tab wraps from the password back to the user field and Shift+Tab goes
        // the other way.
        Assert.Equal("txtUsuario", EventSystem.current.currentSelectedGameObject.name);

        Do("key Tab");
        Assert.Equal("txtContraseña", EventSystem.current.currentSelectedGameObject.name);
        Do("key Tab");
        Assert.Equal("txtUsuario", EventSystem.current.currentSelectedGameObject.name);
        Do("key LeftShift Tab");
        Assert.Equal("txtContraseña", EventSystem.current.currentSelectedGameObject.name);
    }

    [Fact]
    public void Tab_desde_un_desplegable_de_busqueda_enfoca_el_campo_del_siguiente()
    {
        Ingresar("sanmartin");
        // Finding the affiliate by document number and moving on reaches IngresoOrden2, whose
        // searchable doctor dropdowns are the Tab targets.
        Do("click menuPanel/mnuFull/ordenDeConsulta", "type IngresoOrden/pnlIdentificacionTipoNroDocumento/txtDocumentoTipoNroDocumento 20111222",
           "call IngresoOrden.BuscarTipoNroDocumento_click", "call IngresoOrden.btnSiguiente_click");
        // Tab from the prescriber dropdown's input lands on the next dropdown's InputField, and
        // the following Tab moves to the preauthorization code field.
        Do("type IngresoOrden2/uiddMedicosPrescriptores/InputField ", "key Tab");

        Assert.Same(Player.Find("IngresoOrden2/uiddMedicosEfectores/InputField").gameObject, EventSystem.current.currentSelectedGameObject);
        Do("key Tab");
        Assert.Equal("txtCodigoPreautorizacion", EventSystem.current.currentSelectedGameObject.name);
    }
}

/*
 * Walks the order-entry screens as the sanmartin user: finding or creating the afiliado, picking
 * options from search drop-downs, adding prestaciones and authorizing. Each test starts on step
 * one (IngresoOrden) and moves through IngresoOrden2, where the doctor, IVA and prestaciones are
 * chosen, to IngresoOrden3 for an authorized order or IngresoOrden5 for a rejected one. The static
 * helpers bundle repeated action sequences, so a test reads as the user's steps. Amounts checked
 * follow from the service's prices: 420101 costs 300.00 and 420351 costs 400.00, which is why two
 * of them total 700.00.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The afiliado, the search drop-downs, the prestaciones, the authorized and the rejected order.
public class IngresoOrdenTests : Prueba
{
    /// <summary>
    /// Path prefixes for the document-number panel, the credential panel and the prestación dialog.
    /// </summary>
    const string Doc = "IngresoOrden/pnlIdentificacionTipoNroDocumento/";
    const string Cred = "IngresoOrden/pnlIdentificacionCredencial/";
    const string Dialogo = "IngresoOrden2/pnlDialogPrestaciones/";

    public IngresoOrdenTests()
    {
        Ingresar("sanmartin");
        Do("click menuPanel/mnuFull/ordenDeConsulta");
    }

    /// <summary>
    /// Types the document number and runs the search, which either fills the afiliado or opens the
    /// not-found message box.
    /// </summary>
    static void PorDni(string dni)
    {
        Do("type " + Doc + "txtDocumentoTipoNroDocumento " + dni, "call IngresoOrden.BuscarTipoNroDocumento_click");
    }

    /// <summary>
    /// Types a filter into a search drop-down and clicks the option at index opcion; the option
    /// clones exist only after the service has answered the typed text.
    /// </summary>
    static void Elegir(string uidd, string texto, int opcion = 0)
    {
        Do("type " + uidd + "/InputField " + texto, "click " + uidd + "/ScrollView/Viewport/Content/dropDownOption(Clone)[" + opcion + "]");
    }

    /// <summary>
    /// Opens the dialog, searches the code and selects result row fila; with several results for
    /// one code, fila decides which entry is added.
    /// </summary>
    static void Prestacion(string codigo, int fila = 0)
    {
        Do("call IngresoOrden2.btnAddPrestacion_click", "type " + Dialogo + "txtCodigoPrestacion " + codigo, "call IngresoOrden2.btnBuscarPrestacion_click",
           "click " + Dialogo + "pnlContainerPrestacionesDialog/rowDialog(Clone)[" + fila + "]/FilaSelected/Select");
    }

    /// <summary>
    /// Returns null while the error panel is hidden, so an expected message fails visibly instead
    /// of matching stale text.
    /// </summary>
    static string Error()
    {
        return Visible("IngresoOrden2/pnlError") ? Texto("IngresoOrden2/pnlError/txtError") : null;
    }

    [Fact]
    public void Una_orden_de_un_afiliado_encontrado_se_autoriza_se_imprime_y_el_servicio_la_lista()
    {
        PorDni("20111222");
        Assert.Equal("GARCIA", Texto(Doc + "txtApellidoTipoNroDocumento"));
        Do("call IngresoOrden.btnSiguiente_click");
        Elegir("IngresoOrden2/uiddMedicosEfectores", "gomez");
        Prestacion("420101");
        Prestacion("420351");
        Assert.Equal("700.00", Texto("IngresoOrden2/txtTotal"));

        Do("call IngresoOrden2.btnAutorizar_click");

        Assert.True(Visible("IngresoOrden3"));
        // Only the date part of FechaHora is compared, since the time moves during the test.
        Assert.Equal(DateTime.Now.ToString("dd/MM/yyyy"), Texto("IngresoOrden3/FechaHora").Substring(0, 10));
        Assert.Equal("(12345) GOMEZ, LAURA", Texto("IngresoOrden3/MedicoEfector"));
        Assert.Equal("300.00", Texto("IngresoOrden3/aranceles1"));
        Assert.Equal("700.00", Texto("IngresoOrden3/ArancelTotal"));
        Assert.Equal(300, En<RawImage>("IngresoOrden3/codigoBarras").texture.width);
        string numero = Texto("IngresoOrden3/NroAutorizacionMeldemex");

        Do("call IngresoOrden3.Imprimir_click");
        // The print file sits in the folder above Application.dataPath.
        string[] impresa = File.ReadAllLines(Application.dataPath + @"\..\orden.print");
        Assert.Equal(34, impresa.Length);
        Assert.Equal(new[] { "CLINICA SAN MARTIN", "GARCIA, ANA", "OSEP - GENERAL", "N/A", "(12345) GOMEZ, LAURA" }, impresa.Skip(1).Take(5));
        Assert.Equal(numero, impresa[9]);
        Assert.Equal(new[] { "420101", "420351", "", "", "" }, impresa.Skip(12).Take(5));
        Assert.Equal(new[] { "700.00", "EXENTO" }, impresa.Skip(32));

        Do("call IngresoOrden3.NuevaOrden_click");
        Assert.True(Visible("IngresoOrden3/pnlAtencion"));
        // New Orden first opens the attention panel; only btnNuevaAtencion goes back to step one.
        Do("call IngresoOrden3.btnNuevaAtencion");
        Assert.True(Visible("IngresoOrden"));
        Do("click menuPanel/mnuFull/auditoria", "call Auditoria.btnBuscar_click");
        // The just-authorized order is the first row in the auditoría list.
        Assert.Equal(numero, Texto("Auditoria/pnlContainer/row(Clone)[0]/NroAutorizacion"));
    }

    [Fact]
    public void Un_afiliado_nuevo_se_crea_tras_una_validacion_fallida()
    {
        PorDni("40111222");
        Assert.True(Visible("IngresoOrden/pnlMsgBox"));
        // While the not-found box is open the afiliado fields stay locked until msgBoxCrear_click.
        Assert.False(En<InputField>(Doc + "txtApellidoTipoNroDocumento").IsInteractable());

        Do("call IngresoOrden.msgBoxCrear_click", "call IngresoOrden.btnSiguiente_click");
        Assert.Equal("Revise los campos indicados en rojo", Texto("IngresoOrden/pnlError/txtError"));
        Assert.Equal(Color.red, En<Text>(Doc + "lblApellidoTipoNroDocumento").color);
        Assert.Equal(Color.red, En<Text>(Doc + "lblFechaNacimientoTipoNroDocumento").color);

        Do("type " + Doc + "txtApellidoTipoNroDocumento RUIZ", "type " + Doc + "txtNombreTipoNroDocumento PABLO",
           "type " + Doc + "txtFechaNacimientoTipoNroDocumento 02031985", "type " + Doc + "txtCredencialTipoNroDocumento 998877",
           "type " + Doc + "txtVigenciaHastaTipoNroDocumento 31122030", "type " + Doc + "txtVigenciaDesdeTipoNroDocumento 1012025");
        // An eight-digit date is shown as dd/MM/yyyy, while the seven digits in 1012025 stay as
        // typed, so it is retyped as 01012025 below.
        Assert.Equal("02/03/1985", Texto(Doc + "txtFechaNacimientoTipoNroDocumento"));
        Assert.Equal("1012025", Texto(Doc + "txtVigenciaDesdeTipoNroDocumento"));
        Do("type " + Doc + "txtVigenciaDesdeTipoNroDocumento 01012025");
        Elegir(Doc + "uiddObraSocialTipoNroDocumento", "osep");
        Elegir(Doc + "uiddPlanTipoNroDocumento", "joven");
        // 30/02/1985 does not exist: its label stays red while the fixed apellido label turns back
        // to black.
        Do("type " + Doc + "txtFechaNacimientoTipoNroDocumento 30021985", "call IngresoOrden.btnSiguiente_click");
        Assert.Equal(Color.red, En<Text>(Doc + "lblFechaNacimientoTipoNroDocumento").color);
        Assert.Equal(Color.black, En<Text>(Doc + "lblApellidoTipoNroDocumento").color);
        Do("type " + Doc + "txtFechaNacimientoTipoNroDocumento 02031985", "call IngresoOrden.btnSiguiente_click");

        Assert.True(Visible("IngresoOrden2"));
        Assert.Equal("RUIZ", Texto("IngresoOrden2/txtApellido"));
        Assert.Equal("PLAN JOVEN", Texto("IngresoOrden2/txtPlanObraSocial"));
        Assert.Equal(Color.black, En<Text>(Doc + "lblApellidoTipoNroDocumento").color);
    }

    [Fact]
    public void La_busqueda_por_credencial_completa_el_afiliado_y_Restablecer_la_vacia()
    {
        // Return in the order-number field runs the credential search.
        Do("call IngresoOrden.Credencial_click", "type " + Cred + "txtCredencialCredencial 2002", "type " + Cred + "txtNroOrdenCredencial 00", "key Return");

        Assert.Equal("LOPEZ", Texto(Cred + "txtApellidoCredencial"));
        Assert.Equal("25333444", Texto(Cred + "txtDocumentoCredencial"));
        Assert.Equal("31/05/2029", Texto(Cred + "txtVigenciaHastaCredencial"));
        Assert.Equal("SWISS MEDICAL", Texto(Cred + "uiddObraSocialCredencial/InputField"));
        Assert.True(En<InputField>(Cred + "txtApellidoCredencial").IsInteractable());

        // Restablecer clears the typed and found values and locks the afiliado fields again.
        Do("call IngresoOrden.btnRestablecer_click");
        Assert.Equal("", Texto(Cred + "txtCredencialCredencial"));
        Assert.Equal("", Texto(Cred + "txtApellidoCredencial"));
        Assert.True(Visible(Cred + "txtCredencialCredencial"));
        Assert.False(En<InputField>(Cred + "txtApellidoCredencial").IsInteractable());
    }

    [Fact]
    public void El_desplegable_busca_en_el_servicio_y_al_elegir_cambia_la_lista_de_planes()
    {
        PorDni("40111222");
        Do("call IngresoOrden.msgBoxCrear_click", "type " + Doc + "uiddObraSocialTipoNroDocumento/InputField os");
        string contenido = Doc + "uiddObraSocialTipoNroDocumento/ScrollView/Viewport/Content/";
        // The typed os makes the service list matching obras sociales as option clones in order.
        Assert.Equal(new[] { "OSEP", "OSDE" }, new[] { 0, 1 }.Select(i => Texto(contenido + "dropDownOption(Clone)[" + i + "]/Text")));

        // DownArrow moves the UI selection onto the first option.
        Do("key DownArrow");
        Assert.Equal(Player.Find(contenido + "dropDownOption(Clone)[0]").gameObject, EventSystem.current.currentSelectedGameObject);

        Do("click " + contenido + "dropDownOption(Clone)[1]");
        UIDropDownSearch obraSocial = Scene.Get<IngresoOrden>().uiddObraSocialTipoNroDocumento;
        // Choosing OSDE stores its id 155, closes the list and points the plan drop-down's query
        // at that obra social, so the plan options depend on the previous choice.
        Assert.Equal(155, obraSocial.getId());
        Assert.Equal("OSDE", obraSocial.getText());
        Assert.False(Visible(Doc + "uiddObraSocialTipoNroDocumento/ScrollView"));
        Assert.Equal("/PlanesObrasSociales/ObraSocial/155", Scene.Get<IngresoOrden>().uiddPlanTipoNroDocumento.serviceURI);
        Elegir(Doc + "uiddPlanTipoNroDocumento", "310");
        Assert.Equal(6, Scene.Get<IngresoOrden>().uiddPlanTipoNroDocumento.getId());

        Elegir(Doc + "uiddObraSocialTipoNroDocumento", "OSEP");
        Do("type " + Doc + "uiddObraSocialTipoNroDocumento/InputField swiss");
        // A path without an index finds the first clone, here the only match for swiss.
        Assert.Equal("SWISS MEDICAL", Texto(contenido + "dropDownOption(Clone)/Text"));
    }

    [Fact]
    public void Una_orden_rechazada_muestra_el_motivo_y_Nueva_orden_vuelve_al_paso_uno()
    {
        PorDni("25333444");
        Do("call IngresoOrden.btnSiguiente_click", "pick IngresoOrden2/chkIVA 2");
        Elegir("IngresoOrden2/uiddMedicosEfectores", "perez");
        Prestacion("420101", 0);
        Do("call IngresoOrden2.btnAutorizar_click");

        Assert.True(Visible("IngresoOrden5"));
        // 420101 belongs to OSEP and this afiliado has SWISS MEDICAL, so the service rejects the
        // order and the menu is hidden while the result shows.
        Assert.Equal("La prestación 420101 CONSULTA MEDICA - OSEP no corresponde a la obra social SWISS MEDICAL", Texto("IngresoOrden5/lblObservacion"));
        Assert.False(Visible("menuPanel"));

        Do("call IngresoOrden5.NuevaOrden_click");
        Assert.True(Visible("IngresoOrden"));
        Assert.True(Visible("menuPanel"));
        Assert.False(Visible("IngresoOrden5"));
    }

    [Fact]
    public void El_arancel_es_importe_por_coseguro_y_el_incremento_solo_si_la_transaccion_lo_dice()
    {
        PorDni("20111222");
        Do("call IngresoOrden.btnSiguiente_click");
        Elegir("IngresoOrden2/uiddMedicosEfectores", "gomez");
        Prestacion("420101");
        Assert.Equal("300.00", Texto("IngresoOrden2/pnlContainerPrestaciones/row(Clone)/Precio"));

        Do("pick IngresoOrden2/cboTipoTransaccion 1");
        // Transaction type option 1 raises 300.00 to 360.00, 20% more, and the total and printed
        // arancel follow.
        Assert.Equal("360.00", Texto("IngresoOrden2/pnlContainerPrestaciones/row(Clone)/Precio"));
        Assert.Equal("360.00", Texto("IngresoOrden2/txtTotal"));

        Do("call IngresoOrden2.btnAutorizar_click");
        Assert.Equal("360.00", Texto("IngresoOrden3/aranceles1"));

        Do("call IngresoOrden3.NuevaOrden_click");
        Assert.True(Visible("IngresoOrden3/pnlAtencion"));
        // Leaving the attention panel keeps the authorized order on screen.
        Do("call IngresoOrden3.btnSalirAtencion");
        Assert.True(Visible("IngresoOrden3"));
        Do("call IngresoOrden3.NuevaOrden_click", "call IngresoOrden3.btnNuevaAtencion");
        Assert.True(Visible("IngresoOrden"));
    }

    [Fact]
    public void Sin_medico_sin_IVA_o_sin_prestaciones_no_se_autoriza_y_con_IVA_sale_gravada()
    {
        PorDni("25333444");
        Do("call IngresoOrden.btnSiguiente_click");
        Assert.True(Visible("IngresoOrden2/chkIVA"));

        // The checks run in a fixed order: doctor, then IVA, then at least one prestación; each
        // press reports only the first missing item.
        Do("call IngresoOrden2.btnAutorizar_click");
        Assert.Equal("Debe seleccionar un médico efector", Error());
        Elegir("IngresoOrden2/uiddMedicosEfectores", "perez");
        Do("call IngresoOrden2.btnAutorizar_click");
        Assert.Equal("Debe seleccionar si aplica IVA o no", Error());
        Do("pick IngresoOrden2/chkIVA 1", "call IngresoOrden2.btnAutorizar_click");
        Assert.Equal("Debe cargar al menos una prestación", Error());

        // Row 0 is the OSEP entry refused for this afiliado in the rejection test, so row 1 is
        // taken.
        Prestacion("420101", 1);
        RESTAccess rest = Scene.MainScreen.GetComponent<RESTAccess>();
        string servicio = rest.WebServiceURL;
        // Pointing the client at a path with no service makes the authorization call fail; the URL
        // is restored before asserting, so the retry and any later Servicio call reach the real
        // service.
        rest.WebServiceURL = servicio + "/Ninguno";
        Do("call IngresoOrden2.btnAutorizar_click");
        rest.WebServiceURL = servicio;
        Assert.StartsWith("Error al autorizar: ", Error());
        Do("call IngresoOrden2.btnAutorizar_click");
        // IVA option 1 chosen above gives a taxed order.
        Assert.Equal("GRAVADO", Texto("IngresoOrden3/IVA"));
    }

    [Fact]
    public void No_entran_mas_de_cinco_prestaciones_y_se_quita_una()
    {
        PorDni("20111222");
        Do("call IngresoOrden.btnSiguiente_click");
        foreach (string codigo in new[] { "420101", "420351", "420101", "420351", "420101" }) Prestacion(codigo);

        // With five prestaciones loaded the add button opens no dialog; 1700.00 is three times
        // 300.00 plus two times 400.00.
        Do("call IngresoOrden2.btnAddPrestacion_click");
        Assert.False(Visible(Dialogo + "txtCodigoPrestacion"));
        Assert.Equal("1700.00", Texto("IngresoOrden2/txtTotal"));

        // Row 1 is a 420351 at 400.00, so removing it leaves four rows and 1300.00.
        Do("click IngresoOrden2/pnlContainerPrestaciones/row(Clone)[1]/FilaSelected/Remove");
        Assert.Equal(4, Enumerable.Range(0, 5).Count(i => Player.Find("IngresoOrden2/pnlContainerPrestaciones/row(Clone)[" + i + "]") != null));
        Assert.Equal("1300.00", Texto("IngresoOrden2/txtTotal"));
    }

    [Fact]
    public void OSDE_pide_su_CSC()
    {
        // Credential 61234567 is an OSDE afiliado: without a CSC the next step is refused and its
        // label turns red.
        Do("call IngresoOrden.Credencial_click", "type " + Cred + "txtCredencialCredencial 61234567", "type " + Cred + "txtNroOrdenCredencial 01", "key Return",
           "call IngresoOrden.btnSiguiente_click");
        Assert.Equal(Color.red, En<Text>(Cred + "lblCsc").color);
        Assert.False(Visible("IngresoOrden2"));

        Do("call IngresoOrden.TipoNroDocumento_click");
        PorDni("30555666");
        Assert.True(En<InputField>(Doc + "txtCSC").IsInteractable());

        Do("call IngresoOrden.btnSiguiente_click");
        Assert.Equal(Color.red, En<Text>(Doc + "lblCsc").color);
        Assert.False(Visible("IngresoOrden2"));

        // A CSC typed into the document panel lets the same check pass.
        Do("type " + Doc + "txtCSC 456", "call IngresoOrden.btnSiguiente_click");
        Assert.True(Visible("IngresoOrden2"));
    }

    [Fact]
    public void Tras_reimprimir_una_orden_la_orden_nueva_deja_atras_el_paso_dos()
    {
        // Reprinting from auditoría passes through IngresoOrden3 first; the test then starts a
        // fresh order and checks that step two is hidden and the print screen offers Nueva Orden
        // again.
        Do("click menuPanel/mnuFull/auditoria", "call Auditoria.btnBuscar_click", "click Auditoria/pnlContainer/row(Clone)/FilaSelected/Edit",
           "call VisualizarOrden.btnReimprimirOriginal", "call IngresoOrden3.NuevaOrden_click", "call VisualizarOrden.btnBack", "click menuPanel/mnuFull/ordenDeConsulta");
        PorDni("20111222");
        Do("call IngresoOrden.btnSiguiente_click");
        Elegir("IngresoOrden2/uiddMedicosEfectores", "gomez");
        Prestacion("420101");
        Do("call IngresoOrden2.btnAutorizar_click");

        Assert.True(Visible("IngresoOrden3"));
        Assert.False(Visible("IngresoOrden2"));
        Assert.Equal("Nueva Orden", Texto("IngresoOrden3/btnNuevaOrden"));
    }
}

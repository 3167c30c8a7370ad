/*
 * Drives the Auditoría screen through the test player: log in as a role, search orders by number
 * range, dates, obra social or state, page through the result grid, and open an order in
 * VisualizarOrden. Results are read back by counting and addressing the cloned rows under
 * Auditoria/pnlContainer. Most tests reach an order through Abrir, which narrows the search to a
 * single number and clicks that one row's Edit button, then check its images, history, allowed
 * states, printing, exporting and zoom.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Auditoría and the order review.
public class AuditoriaTests : Prueba
{
    /// <summary>
    /// Every result row is a clone with this name; a bracketed index picks one of them, as Filas
    /// and the checks on [0], [1] and [2] do, and the bare path is only used where the search is
    /// expected to leave a single row.
    /// </summary>
    const string Fila = "Auditoria/pnlContainer/row(Clone)";
    /// <summary>
    /// Order body posted to the /Autorizacion service to add orders for the paging test.
    /// </summary>
    public const string Orden = "{\"idEntidad\":1,\"idMedicoPrescriptor\":-1,\"idMedicoEfector\":1,\"afiliado\":{\"id\":1,\"provincia\":{\"id\":3},\"tipoDocumento\":{\"id\":1},\"numeroDocumento\":\"20111222\",\"obraSocial\":{\"id\":1},\"planObraSocial\":{\"id\":1},\"apellido\":\"GARCIA\",\"nombre\":\"ANA\",\"credencial\":\"1001\",\"nroOrden\":\"01\",\"fechaNacimiento\":\"1980-05-10\",\"vigenciaDesde\":\"2024-01-01\",\"vigenciaHasta\":\"2030-12-31\"},\"idTipoTransaccion\":1,\"idTipoOrden\":6,\"gravada\":\"N\",\"ordenDetail\":[{\"nroItem\":1,\"idPrestacion\":1,\"cantidad\":1,\"arancel\":300}]}";

    /// <summary>
    /// Probes indices 0 to 10, so at most 11 rows can be counted, one more than the 10 that a full
    /// page shows below.
    /// </summary>
    static int Filas()
    {
        return Enumerable.Range(0, 11).Count(i => Player.Find(Fila + "[" + i + "]") != null);
    }

    static void Abrir(string usuario, string nro)
    {
        Ingresar(usuario);
        // The menu group follows the role, as in Cada_rol_recibe_su_menu_y_su_nombre: the colegio
        // user opens mnuColegio, the doctor user mnuAuditoria, any other user mnuFull. Setting
        // both ends of the number range to nro leaves one row, whose Edit button opens
        // VisualizarOrden.
        Do("click menuPanel/" + (usuario == "colegio" ? "mnuColegio" : usuario == "perez" ? "mnuAuditoria" : "mnuFull") + "/auditoria",
           "type Auditoria/txtNroOrdenDesde " + nro, "type Auditoria/txtNroOrdenHasta " + nro, "call Auditoria.btnBuscar_click", "click " + Fila + "/FilaSelected/Edit");
    }

    /// <summary>
    /// Texts of the state options VisualizarOrden offers for the open order, in dropdown order, so
    /// a "pick cboEstado n" index can be matched to a state name.
    /// </summary>
    static string[] Estados()
    {
        return Scene.Get<VisualizarOrden>().cboEstado.options.Select(o => o.text).ToArray();
    }

    [Fact]
    public void Busca_con_filtros_y_pasa_las_paginas()
    {
        // Eleven new orders; page 1 holding 10 rows and page 2 holding 3 means the search finds 13
        // orders in all.
        for (int i = 0; i < 11; i++) Servicio("/Autorizacion", Orden);
        Ingresar("colegio");
        Do("click menuPanel/mnuColegio/auditoria", "call Auditoria.btnBuscar_click");
        Assert.Equal(10, Filas());
        Do("call Auditoria.btnSiguiente_click");
        Assert.Equal(3, Filas());
        Assert.Equal("2", Texto("Auditoria/txtPaginaActual"));
        // Row [2] of page 2 is the 13th result, order 100001, whose green Estado matches the
        // AUDITADA color in the show output below.
        Assert.Equal("100001", Texto(Fila + "[2]/NroAutorizacion"));
        Assert.Equal("01/12/26 09:30", Texto(Fila + "[2]/FechaHora"));
        Assert.Equal(new Color32(0, 170, 80, 255), En<Text>(Fila + "[2]/Estado").color);
        Assert.Equal(Color.blue, En<Text>(Fila + "[1]/Estado").color);
        // The show dump writes a colored text's RGB values or color name in parentheses after it.
        Assert.Contains("Estado: AUDITADA (0,170,80)", Do("show"));
        Do("call Auditoria.btnAtras_click");
        Assert.Equal(10, Filas());
        Assert.Equal(Color.gray, En<Text>(Fila + "[0]/Estado").color);

        // Back to page 1, then an upper date bound typed as bare digits, which the field reformats
        // with slashes; only one order passes it.
        Do("call Auditoria.btnAtras_click", "type Auditoria/txtFechaHasta 02122026", "call Auditoria.btnBuscar_click");
        Assert.Equal("02/12/2026", Texto("Auditoria/txtFechaHasta"));
        Assert.Equal(1, Filas());
        // Clearing the date, then filtering the obra social dropdown by typing and clicking the
        // cloned option it lists; that filter leaves only order 100002.
        Do("type Auditoria/txtFechaHasta ", "type Auditoria/uiddObraSocial/InputField swiss", "click Auditoria/uiddObraSocial/ScrollView/Viewport/Content/dropDownOption(Clone)",
           "call Auditoria.btnBuscar_click");
        Assert.Equal(1, Filas());
        Assert.Equal("100002", Texto(Fila + "/NroAutorizacion"));
        // Clearing the obra social and picking state option 5 leaves only order 100001.
        Do("type Auditoria/uiddObraSocial/InputField ", "pick Auditoria/cboEstado 5", "call Auditoria.btnBuscar_click");
        Assert.Equal("100001", Texto(Fila + "/NroAutorizacion"));
        Assert.Equal(1, Filas());
    }

    [Fact]
    public void Una_fecha_invalida_se_marca_y_no_busca()
    {
        Ingresar("colegio");
        // The typed digits name a day past the end of its month, so the label turns red and the
        // search fills no row.
        Do("click menuPanel/mnuColegio/auditoria", "type Auditoria/txtFechaDesde 31022026", "call Auditoria.btnBuscar_click");

        Assert.Equal(Color.red, En<Text>("Auditoria/lblFechaDesde").color);
        Assert.Contains("  lblFechaDesde: (red)", Do("show"));
        Assert.Equal(0, Filas());
    }

    [Theory]
    [InlineData("sanmartin", "Auditoria/uiddEntidad/InputField", "CLINICA SAN MARTIN", 2)]
    [InlineData("perez", "Auditoria/uiddMedico/InputField", "PEREZ, JUAN", 1)]
    public void Entidad_y_medico_buscan_con_su_filtro_fijo(string usuario, string filtro, string nombre, int filas)
    {
        // For the clinic and doctor users the matching filter comes already filled with their own
        // name and locked, and the search returns 2 and 1 rows.
        Ingresar(usuario);
        Do("click menuPanel/" + (usuario == "perez" ? "mnuAuditoria" : "mnuFull") + "/auditoria", "call Auditoria.btnBuscar_click");

        Assert.Equal(nombre, Texto(filtro));
        Assert.False(En<InputField>(filtro).IsInteractable());
        Assert.Equal(filas, Filas());
    }

    [Fact]
    public void La_orden_escaneada_se_revisa_se_audita_y_se_imprime()
    {
        // Order 100002 has a scanned front 120 pixels wide and a back 100 pixels wide.
        Abrir("colegio", "100002");
        Texture2D frente = Scene.Get<VisualizarOrden>()._imageFrente.sprite.texture;
        Assert.Equal(120, frente.width);
        Assert.Equal(100, Scene.Get<VisualizarOrden>()._imageDorso.sprite.texture.width);
        Assert.Equal("LOPEZ, CARLOS", Texto("VisualizarOrden/txtAfiliado1"));
        Assert.Equal("03/12/26 11:15", Texto("VisualizarOrden/pnlInfo/txtfechaHora"));
        Assert.Equal("180104", Texto("VisualizarOrden/pnlInfo/pnlContainer/row(Clone)[1]/Codigo"));
        Assert.Equal("PENDIENTE CON IMAGEN", Texto("VisualizarOrden/pnlHistoria/pnlContainer/row(Clone)[1]/Estado"));
        Assert.Equal(new[] { "PENDIENTE CON IMAGEN", "AUDITADA", "REVISAR OBSERVACIONES" }, Estados());

        // Printing writes one PNG into persistentDataPath/printed; Assert.Single fails if the
        // folder holds more than one.
        Do("call VisualizarOrden.btnImprimir");
        Assert.Single(Directory.GetFiles(Path.Combine(Application.persistentDataPath, "printed"), "*.png"));
        // Reprinting the original opens IngresoOrden3 with the order's number and its button
        // labeled Salir, which leads back to VisualizarOrden instead of a new order.
        Do("call VisualizarOrden.btnReimprimirOriginal");
        Assert.Equal("Salir", Texto("IngresoOrden3/btnNuevaOrden"));
        Assert.Equal("100002", Texto("IngresoOrden3/NroAutorizacionMeldemex"));
        Do("call IngresoOrden3.NuevaOrden_click");
        Assert.True(Visible("VisualizarOrden"));

        // Index 1 of the three options checked above is AUDITADA; saving returns to Auditoria with
        // the row updated and colored green.
        Do("pick VisualizarOrden/cboEstado 1", "call VisualizarOrden.btnGrabar");
        Assert.True(Visible("Auditoria"));
        Assert.Equal("AUDITADA", Texto(Fila + "/Estado"));
        Assert.Equal(new Color32(0, 170, 80, 255), En<Text>(Fila + "/Estado").color);

        // Reopening replaces the front texture: the old one now tests false as a destroyed Object,
        // and a new 120-pixel one is loaded.
        Do("click " + Fila + "/FilaSelected/Edit");
        Assert.False((bool)frente);
        Assert.Equal(120, Scene.Get<VisualizarOrden>()._imageFrente.sprite.texture.width);
        Assert.Equal("AUDITADA", Texto("VisualizarOrden/cboEstado"));
        // The history gains a second row with the new state and the role that set it.
        Assert.Equal("AUDITADA", Texto("VisualizarOrden/pnlHistoria/pnlContainer/row(Clone)[2]/Estado"));
        Assert.Equal("COLEGIO MEDICO", Texto("VisualizarOrden/pnlHistoria/pnlContainer/row(Clone)[2]/Descripcion"));
    }

    [Theory]
    [InlineData("colegio", "100001", new[] { "PENDIENTE SIN IMAGEN", "PENDIENTE CON IMAGEN", "AUDITADA", "RECHAZADA", "REVISAR OBSERVACIONES" }, "AUDITADA")]
    [InlineData("sanmartin", "100002", new[] { "PENDIENTE CON IMAGEN", "ANULADA" }, "PENDIENTE CON IMAGEN")]
    [InlineData("perez", "100002", new[] { "PENDIENTE CON IMAGEN" }, "PENDIENTE CON IMAGEN")]
    public void Cada_rol_puede_pasar_la_orden_a_los_estados_que_le_tocan(string usuario, string nro, string[] estados, string actual)
    {
        // The options depend on the role and the order: colegio gets five for 100001, the clinic
        // two for 100002, the doctor only the state the order already has, which the dropdown
        // shows selected.
        Abrir(usuario, nro);

        Assert.Equal(estados, Estados());
        Assert.Equal(actual, Texto("VisualizarOrden/cboEstado"));
    }

    [Fact]
    public void Las_observaciones_se_escriben_y_vuelven_como_descripcion_del_estado()
    {
        Abrir("colegio", "100001");
        // The observations field is locked while the order keeps its current state.
        Assert.False(En<InputField>("VisualizarOrden/txtObservaciones").IsInteractable());

        // Index 4 of colegio's five options for this order is REVISAR OBSERVACIONES, saved with
        // the typed text.
        Do("pick VisualizarOrden/cboEstado 4", "type VisualizarOrden/txtObservaciones Falta la firma del afiliado", "call VisualizarOrden.btnGrabar");
        Assert.Equal("REVISAR OBSERVACIONES", Texto(Fila + "/Estado"));
        Assert.Equal(Color.red, En<Text>(Fila + "/Estado").color);

        // The saved text comes back in the observations field when the order is reopened.
        Do("click " + Fila + "/FilaSelected/Edit");
        Assert.Equal("REVISAR OBSERVACIONES", Texto("VisualizarOrden/cboEstado"));
        Assert.Equal("Falta la firma del afiliado", Texto("VisualizarOrden/txtObservaciones"));
    }

    [Fact]
    public void Solo_una_orden_auditada_y_ya_exportada_queda_marcada_como_exportada()
    {
        // Updates order id 1, opened next as 100001, with an exported flag before the screen loads
        // it.
        Servicio("/Orden/Update", "{\"id\":1,\"idEstado\":3,\"exportada\":true}");
        Abrir("colegio", "100001");
        Assert.True(En<Toggle>("VisualizarOrden/chkExportacion").isOn);
        // Turning the box off and then on again leaves it on.
        Do("toggle VisualizarOrden/chkExportacion off", "toggle VisualizarOrden/chkExportacion on");
        Assert.True(En<Toggle>("VisualizarOrden/chkExportacion").isOn);

        // For 100002, which was not updated, turning the box on does not hold, so it reads off.
        Do("call VisualizarOrden.btnBack", "type Auditoria/txtNroOrdenDesde 100002", "type Auditoria/txtNroOrdenHasta 100002", "call Auditoria.btnBuscar_click",
           "click " + Fila + "/FilaSelected/Edit", "toggle VisualizarOrden/chkExportacion on");
        Assert.False(En<Toggle>("VisualizarOrden/chkExportacion").isOn);
    }

    [Fact]
    public void El_zoom_sube_hasta_300_y_baja_de_a_un_paso()
    {
        Abrir("colegio", "100002");
        // Nine clicks are enough to reach the 300% cap, where the display stays; one click down
        // shows 275%, a step of 25 points.
        for (int i = 0; i < 9; i++) Do("call VisualizarOrden.btnZoomMas");
        Assert.Equal("300%", Texto("VisualizarOrden/txtZoom"));
        Assert.Equal(2298f, Scene.Get<VisualizarOrden>()._imageFrente.GetComponent<RectTransform>().sizeDelta.x);

        Do("call VisualizarOrden.btnZoomMenos");
        Assert.Equal("275%", Texto("VisualizarOrden/txtZoom"));
        Assert.Equal(1393f, Scene.Get<VisualizarOrden>()._content.GetComponent<RectTransform>().sizeDelta.y);
    }

    [Fact]
    public void Una_orden_sin_documentos_o_sin_su_frente_muestra_la_imagen_de_sin_imagen()
    {
        // Order 100001 has no scanned documents: both sides show spriteNoImage and the document
        // list is disabled.
        Abrir("colegio", "100001");

        VisualizarOrden visualizar = Scene.Get<VisualizarOrden>();
        Assert.Same(visualizar.spriteNoImage, visualizar._imageFrente.sprite);
        Assert.Same(visualizar.spriteNoImage, visualizar._imageDorso.sprite);
        Assert.False(En<Dropdown>("VisualizarOrden/cboDocumentos").enabled);

        // Moving the front scan aside leaves 100002 without only its front; finally puts the file
        // back before any assertion runs, so later tests find it even if this one fails.
        string frente = Path.Combine(System.AppContext.BaseDirectory, "scans", "100002-frente.tif");
        File.Move(frente, frente + ".aparte");
        try
        {
            Do("call VisualizarOrden.btnBack", "type Auditoria/txtNroOrdenDesde 100002", "type Auditoria/txtNroOrdenHasta 100002", "call Auditoria.btnBuscar_click",
               "click " + Fila + "/FilaSelected/Edit");
        }
        finally
        {
            File.Move(frente + ".aparte", frente);
        }
        // The missing front falls back to spriteNoImage while the back still loads at 100 pixels.
        Assert.Same(visualizar.spriteNoImage, visualizar._imageFrente.sprite);
        Assert.Equal(100, visualizar._imageDorso.sprite.texture.width);
    }
}

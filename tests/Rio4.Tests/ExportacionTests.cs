/*
 * Drives the order-export screens end to end, logged in as the colegio user, and checks what they
 * show and write. Each test acts through the scene by path with Do, reads widgets with Texto and
 * Player.Find, and reads the exported file from the temporary desktop through Escritorio. Setup
 * that another client would do goes straight to the service with Servicio before the screen
 * searches again. The newer screen writes a fixed-width PREAMB0037 record, and the older
 * Exportacion screen writes a CSV whose name is read back from its final message.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The PREAMB0037 export and the CSV.
public class ExportacionTests : Prueba
{
    /// <summary>
    /// Path prefixes for the result header and for the cloned summary rows; a clone at position n
    /// is addressed by appending [n].
    /// </summary>
    const string Cabecera = "ExportacionNew/pnlDatosExportacion/containerDatosExportacion/";
    const string Resumen = "ExportacionNew/pnlDatosExportacion/pnlContainerResumen/prefabResumen(Clone)";

    public ExportacionTests()
    {
        Ingresar("colegio");
    }

    // Where the code puts it: the desktop folder joined with a backslash, as on Windows.
    string Escritorio(string nombre)
    {
        return Path.Combine(carpeta, "Desktop") + @"\" + nombre;
    }

    [Fact]
    public void Exportar_las_auditadas_escribe_PREAMB0037_registra_la_exportacion_y_no_deja_ninguna()
    {
        Do("click menuPanel/mnuColegio/exportacion", "call ExportacionNew.btnBuscar_click");
        Assert.Equal("OSEP", Texto(Resumen + "/lblObraSocial"));
        Assert.Equal("1", Texto(Cabecera + "txtCantidad"));

        // The file name ends with today's date as ddMMyy, so a second export on the same day
        // writes to the same path as the first.
        Do("call ExportacionNew.btnExportar_click");

        string archivo = "PREAMB0037." + DateTime.Now.ToString("ddMMyy");
        string[] lineas = File.ReadAllLines(Escritorio(archivo));
        // The export holds exactly one fixed-width line for the single audited order, compared
        // whole, so any shift in a field's width fails here.
        Assert.Equal(new[] { "F" + "0000101" + "000000100001" + "1" + "420101  " + "C" + "261201" + "0012345" + "0301" + "100" + "100" + "001" + "00000030000"
            + "          " + "N" + "0000000000100101" + "0000100001" + "000000000000000" + "0070000001" }, lineas);
        Assert.EndsWith(archivo, Texto("ExportacionNew/pnlFinal/mensajeArchivo"));

        Do("call ExportacionNew.btnCancelarExportacion_click");
        Assert.Equal("COLEGIO", Texto("ExportacionNew/pnlContainerExportaciones/prefabExportacion(Clone)/txtUsuario"));
        Assert.Equal("1", Texto("ExportacionNew/pnlContainerExportaciones/prefabExportacion(Clone)/txtCantidad"));
        Assert.Equal("AUDITADA", Texto("ExportacionNew/pnlContainerExportaciones/prefabExportacion(Clone)/txtEstado"));

        // Once exported, the order is no longer offered: the count drops to 0 and no summary clone
        // exists.
        Do("call ExportacionNew.btnBuscar_click");
        Assert.Equal("0", Texto(Cabecera + "txtCantidad"));
        Assert.Null(Player.Find(Resumen));

        // The 11 characters at offset 56 read 00000030000 for an arancel of 300, i.e. hundredths
        // zero-padded; 300000.03 must then give 30000003, padded to 00030000003.
        Servicio("/Autorizacion", AuditoriaTests.Orden.Replace("\"arancel\":300", "\"arancel\":300000.03"));
        Servicio("/Orden/Update", "{\"id\":3,\"idEstado\":3}");
        Do("call ExportacionNew.btnBuscar_click", "call ExportacionNew.btnExportar_click");
        Assert.Equal("00030000003", File.ReadAllLines(Escritorio(archivo))[0].Substring(56, 11));

        Do("call ExportacionNew.btnBack_click");
        Assert.True(Visible("Inicio"));
        Assert.False(Visible("ExportacionNew"));
    }

    [Theory]
    [InlineData(0, "TODOS", new[] { "OSEP", "SWISS MEDICAL" })]
    [InlineData(3, "PENDIENTE CON IMAGEN", new[] { "SWISS MEDICAL" })]
    [InlineData(4, "TODOS LOS PENDIENTES", new[] { "SWISS MEDICAL" })]
    [InlineData(7, "REVISAR OBSERVACIONES", new string[0])]
    public void Cada_estado_elegido_filtra_las_ordenes_a_exportar(int opcion, string estado, string[] obrasSociales)
    {
        Do("click menuPanel/mnuColegio/exportacion", "pick ExportacionNew/cboEstado " + opcion, "call ExportacionNew.btnBuscar_click");

        Assert.Equal(estado, Texto(Cabecera + "txtEstado"));
        // Looks up to three summary clones by index and drops the missing ones, so the expected
        // array is compared in screen order and may be empty.
        Assert.Equal(obrasSociales, Enumerable.Range(0, 3).Select(i => Player.Find(Resumen + "[" + i + "]/lblObraSocial")).Where(t => t != null).Select(t => t.GetComponent<Text>().text));
    }

    [Fact]
    public void Sin_filtros_la_cabecera_dice_NA_y_con_filtros_los_muestra()
    {
        Do("click menuPanel/mnuColegio/exportacion", "call ExportacionNew.btnBuscar_click");
        foreach (string campo in new[] { "txtDesdeFecha", "txtHastaFecha", "txtNroOrdenDesde", "txtNroOrdenHasta", "txtEntidad", "txtMedico", "txtObraSocial" })
        {
            Assert.Equal("N/A", Texto(Cabecera + campo));
        }

        // The date is typed as eight digits and the header then shows it as 01/12/2026; the entity
        // is chosen by typing part of its name in the search drop-down and clicking the option it
        // lists.
        Do("type ExportacionNew/txtFechaDesde 01122026", "type ExportacionNew/txtNroOrdenHasta 100001",
           "type ExportacionNew/uiddEntidad/InputField martin", "click ExportacionNew/uiddEntidad/ScrollView/Viewport/Content/dropDownOption(Clone)",
           "call ExportacionNew.btnBuscar_click");
        Assert.Equal("01/12/2026", Texto(Cabecera + "txtDesdeFecha"));
        Assert.Equal("100001", Texto(Cabecera + "txtNroOrdenHasta"));
        Assert.Equal("CLINICA SAN MARTIN", Texto(Cabecera + "txtEntidad"));
        Assert.Equal("N/A", Texto(Cabecera + "txtMedico"));
        Assert.Equal("1", Texto(Cabecera + "txtCantidad"));
    }

    [Fact]
    public void El_CSV_lista_las_ordenes_con_y_sin_prescriptor()
    {
        // Adds an order whose first name contains a comma and quotes, to check CSV quoting: the
        // field is wrapped in quotes and each inner quote doubled.
        Servicio("/Autorizacion", AuditoriaTests.Orden.Replace("\"id\":1,\"provincia", "\"id\":0,\"provincia").Replace("\"ANA\"", "\"ANA, \\\"NANI\\\"\""));
        Do("call Exportacion.EnterForm");
        Assert.True(Visible("Exportacion"));
        Assert.Equal(new[] { "TODOS", "GOMEZ, LAURA", "PEREZ, JUAN", "SOSA, MARTA" }, Scene.Get<Exportacion>().cboMedico.options.Select(o => o.text));
        Assert.Equal(8, Scene.Get<Exportacion>().cboEstado.options.Count);

        Do("call Exportacion.btnBuscar_click");

        string mensaje = Texto("Exportacion/pnlFin/mensajeArchivo");
        // The message ends with the file name after its last space, which is joined onto the
        // desktop folder.
        string[] lineas = File.ReadAllLines(Escritorio(mensaje.Substring(mensaje.LastIndexOf(' ') + 1)));
        Assert.StartsWith("Fecha,Hora,CUIT Prestador,", lineas[0]);
        // One header line plus four orders.
        Assert.Equal(5, lineas.Length);
        Assert.Contains(lineas, l => l.Contains(",GARCIA,\"ANA, \"\"NANI\"\"\",DNI,"));
        // The first order leaves three empty fields where the second carries a second doctor
        // (GOMEZ, LAURA, 12345) after the first.
        Assert.Contains("20261201,0930,30-71234567-1,CLINICA SAN MARTIN,GARCIA,ANA,DNI,20111222,OSEP,GENERAL,100001,70000001,GOMEZ,LAURA,12345,,,,AUDITADA", lineas);
        Assert.Contains("20261203,1115,30-71234567-1,CLINICA SAN MARTIN,LOPEZ,CARLOS,DNI,25333444,SWISS MEDICAL,SMG20,100002,70000002,PEREZ,JUAN,23456,GOMEZ,LAURA,12345,PENDIENTE CON IMAGEN", lineas);

        Do("pick Exportacion/cboEstado 4", "call Exportacion.btnBuscar_click");
        mensaje = Texto("Exportacion/pnlFin/mensajeArchivo");
        // Skip(1) drops the header, so estado option 4 must leave exactly one order.
        Assert.Single(File.ReadAllLines(Escritorio(mensaje.Substring(mensaje.LastIndexOf(' ') + 1))).Skip(1));
    }
}

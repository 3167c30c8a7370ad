/*
 * Shows an authorized order on a confirmation panel and prints it through external programs. A
 * caller first hands over the order with setOrden, then calls EnterForm. EnterForm formats the
 * date, names, barcode image and up to five service rows into the UI text fields. The print
 * buttons start coroutines that write the order as plain lines to orden.print, one folder above
 * Application.dataPath, and run printOrder.exe or printCode.exe through cmd; the program's exit
 * code decides whether _printed stays true. NuevaOrden_click then returns to the calling panel on
 * a reprint, asks for confirmation when nothing was printed, or clears state and reopens the order
 * entry form.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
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

public class IngresoOrden3 : MonoBehaviour, IClearMemory
{
    /// <summary>
    /// Order being shown: set by setOrden, read by EnterForm and saveOrder, and nulled by
    /// clearMemory, so calling EnterForm or printing after clearMemory throws a
    /// NullReferenceException.
    /// </summary>
    private ordenResult _ordenResult;
    /// <summary>
    /// Set to true when a print is requested, then overwritten by runProcess with whether the
    /// printer program exited with code 0; NuevaOrden_click uses it to decide whether to warn
    /// before a new order, and EnterForm resets it.
    /// </summary>
    private bool _printed;

    /* Orden Result */
    public Text FechaHora;
    public Text Entidad;
    public Text Afiliado;
    public Text ObraSocial;
    public Text Credencial;
    public Text NumeroDocumento;
    public Text IVA;
    public Text MedicoPrescriptor;
    public Text MedicoEfector;
    public Text NroPreautorizacion;
    public Text NroAutorizacionObraSocial;
    public Text NroAutorizacionMeldemex;
    public Text btnNuevaOrden;
    public RawImage codigoBarras;
    public RawImage codigoBarrasImpresion;
    public Text NroAutorizacionRio4Impresion;

    /* Prestaciones */
    public Text[] prestaciones;
    /// <summary>
    /// Parallel to prestaciones and aranceles and indexed by detail row; EnterForm touches slots 0
    /// to 4, so each array needs at least five entries and the order can have no more details than
    /// the arrays hold.
    /// </summary>
    public Text[] cantidades;
    public Text[] aranceles;
    public Text CantidadTotal;
    public Text ArancelTotal;
    /* Fin prestaciones */

    /* Fin Orden Result */

    public GameObject pnlActual;
    public GameObject pnlCaller;
    public GameObject mnuDisabled;

    public IngresoOrden ingresoOrden;

    public GameObject pnlMenu;
    public GameObject pnlButtons;
    public GameObject pnlCodigo;
    public GameObject pnlAtencion;

    /// <summary>
    /// When true, the bottom button reads "Salir" and only goes back to pnlCaller instead of
    /// starting a new order.
    /// </summary>
    private bool _isReprint;

    /* Inicializa Panel Confirmación */
    public void EnterForm(bool isReprint)
    {
        _isReprint = isReprint;
        _printed = false;
        // mnuDisabled covers the menu while this panel is open; every exit path in
        // NuevaOrden_click and newOrder turns it off again.
        mnuDisabled.SetActive(true);

        /* Prestación Autorizada */

        string fecha = _ordenResult.fecha;
        string hora = _ordenResult.hora;

        // fecha must have at least eight characters laid out as year (4), month (2), day (2), and
        // is reordered to day/month/year; hora needs at least four characters, shown as the first
        // two, a colon and the next two, so "1435" becomes "14:35"; shorter strings make Substring
        // throw.
        fecha = fecha.Substring(6, 2) + "/" + fecha.Substring(4, 2) + "/" + fecha.Substring(0, 4);
        hora = hora.Substring(0, 2) + ":" + hora.Substring(2, 2);

        FechaHora.text = fecha + " " + hora;
        Entidad.text = _ordenResult.entidad.razonSocial;
        Afiliado.text = _ordenResult.afiliado.apellido + ", " + _ordenResult.afiliado.nombre;
        ObraSocial.text = _ordenResult.afiliado.obraSocial.nombre.Trim() + " - " + _ordenResult.afiliado.planObraSocial.nombrePlan.Trim();
        Credencial.text = _ordenResult.afiliado.credencial;
        NumeroDocumento.text = _ordenResult.afiliado.tipoDocumento.descripcionTipoDocumento.Trim() + " " + _ordenResult.afiliado.numeroDocumento;
        // A missing prescriber, or one with id -1, is shown as NO APLICA; the effector has no such
        // guard and must be present.
        if (_ordenResult.medicoPrescriptor != null && _ordenResult.medicoPrescriptor.id != -1)
        {
            MedicoPrescriptor.text = "(" + _ordenResult.medicoPrescriptor.numeroMatricula + ") " + _ordenResult.medicoPrescriptor.apellido + ", " + _ordenResult.medicoPrescriptor.nombre;
        }
        else
        {
            MedicoPrescriptor.text = "NO APLICA";
        }
        MedicoEfector.text = "(" + _ordenResult.medicoEfector.numeroMatricula + ") " + _ordenResult.medicoEfector.apellido + ", " + _ordenResult.medicoEfector.nombre;
        NroPreautorizacion.text = _ordenResult.nroPreautorizacion;
        NroAutorizacionObraSocial.text = _ordenResult.nroAutorizacionObraSocial;
        NroAutorizacionMeldemex.text = _ordenResult.nroAutorizacionInterno;

        // The 1x1 texture is only a container: LoadImage replaces its size and pixels with the PNG
        // or JPG decoded from the base64 barcode, and FromBase64String throws on text that is not
        // valid base64.
        Texture2D texture = new Texture2D(1, 1);
        byte[] codigoBarrasData = Convert.FromBase64String(_ordenResult.codigoBarras);
        ImageConversion.LoadImage(texture, codigoBarrasData);

        codigoBarras.texture = texture;

        int cantidadTotal = 0;
        float arancelTotal = 0;

        // All five rows are blanked first so that lines from a previously shown order with more
        // details don't remain on screen.
        for (int i = 0; i < 5; i++)
        {
            prestaciones[i].text = string.Empty;
            cantidades[i].text = string.Empty;
            aranceles[i].text = string.Empty;
        }

        for (int i = 0; i < _ordenResult.ordenDetail.Count; i++)
        {
            // Appending ten spaces and cutting to ten characters gives a fixed-width code column:
            // "4201" becomes "4201" plus six spaces, and a code longer than ten characters is
            // truncated.
            prestaciones[i].text = (_ordenResult.ordenDetail[i].prestacion.codigoPrestacion + "          ").Substring(0, 10) + " " + _ordenResult.ordenDetail[i].prestacion.descripcionPrestacion;
            cantidades[i].text = "" + _ordenResult.ordenDetail[i].cantidad;
            aranceles[i].text = "" + _ordenResult.ordenDetail[i].arancel.ToString("0.00");

            cantidadTotal += _ordenResult.ordenDetail[i].cantidad;
            arancelTotal += _ordenResult.ordenDetail[i].arancel;
        }

        CantidadTotal.text = cantidadTotal.ToString();
        ArancelTotal.text = arancelTotal.ToString("0.00");

        // Only the char 'S' means taxed; any other value shows EXENTO.
        if (_ordenResult.gravada == 'S')
        {
            IVA.text = "GRAVADO";
        }
        else
        {
            IVA.text = "EXENTO";
        }

        if (isReprint)
        {
            btnNuevaOrden.text = "Salir";
        }
        else
        {
            btnNuevaOrden.text = "Nueva Orden";
        }

        pnlMenu.SetActive(false);
        pnlActual.SetActive(true);
        pnlCaller.SetActive(false);

        /* Fin Prestación Autorizada */
    }

    public void clearMemory()
    {
        _ordenResult = null;
    }

    public void setOrden(ordenResult ordenResult)
    {
        _ordenResult = ordenResult;
    }

    // Preautorización de orden de prestación
    public void Imprimir_click()
    {
        // _printed is set before the coroutine runs, so it stays true if orden.print is never
        // found and runProcess never runs; otherwise runProcess replaces it with the exit-code
        // result.
        _printed = true;
        // The coroutine is started by its name as a string, so renaming PrintOrder breaks this
        // call only at run time.
        StartCoroutine("PrintOrder");
    }

    // Impresión de código de barras
    public void Imprimir_codigo()
    {
        _printed = true;
        StartCoroutine("PrintCode");
    }

    /// <summary>
    /// Handler for the bottom button: on a reprint it returns to the caller panel; otherwise it
    /// either warns through pnlAtencion or starts a new order, depending on _printed.
    /// </summary>
    public void NuevaOrden_click()
    {
        if (_isReprint)
        {
            clearMemory();
            mnuDisabled.SetActive(false);
            pnlActual.SetActive(false);
            pnlCaller.SetActive(true);
        }
        else
        {
            if (!_printed)
            {
                // pnlAtencion is closed again by btnNuevaAtencion, which goes on to a new order,
                // or by btnSalirAtencion, which keeps this panel open.
                pnlAtencion.SetActive(true);
            }
            else
            {
                newOrder();
            }
        }
    }
    public void btnNuevaAtencion()
    {
        pnlAtencion.SetActive(false);
        newOrder();
    }
    public void btnSalirAtencion()
    {
        pnlAtencion.SetActive(false);
    }

    /// <summary>
    /// Drops the order, re-enables the menu, switches back to the menu panel and hands control to
    /// IngresoOrden.EnterForm for a fresh entry.
    /// </summary>
    private void newOrder()
    {
        clearMemory();
        mnuDisabled.SetActive(false);
        pnlActual.SetActive(false);
        pnlMenu.SetActive(true);
        ingresoOrden.EnterForm();
    }

    /// <summary>
    /// Runs cmd with the given arguments, hidden and without the shell, and blocks the calling
    /// frame until the child exits; exit code 0 marks the print as done, while any other code, or
    /// an exception (logged with print), sets _printed to false.
    /// </summary>
    void runProcess(string Arguments)
    {
        try
        {
            System.Diagnostics.Process process = new System.Diagnostics.Process();

            process.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            process.StartInfo.CreateNoWindow = true;
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.FileName = "cmd";
            process.StartInfo.Arguments = Arguments;
            process.EnableRaisingEvents = true;

            process.Start();
            process.WaitForExit();
            _printed = process.ExitCode == 0;
        }
        catch (Exception ex)
        {
            print(ex);
            _printed = false;
        }
    }

    void saveOrder()
    {

        // orden.print is rebuilt for every print request, so both print programs read the order
        // currently held in _ordenResult.
        if (File.Exists(Application.dataPath + @"\..\orden.print"))
        {
            File.Delete(Application.dataPath + @"\..\orden.print");
        }
        using (StreamWriter outputFile = new StreamWriter(Application.dataPath + @"\..\orden.print"))
        {
            printOrder data = new printOrder();
            // Unlike EnterForm, hora is copied as received without a colon, and the document line
            // uses the type code rather than its description.
            data.fechaYHora = _ordenResult.fecha.Substring(6, 2) + @"/" + _ordenResult.fecha.Substring(4, 2) + @"/" + _ordenResult.fecha.Substring(0, 4) + " " + _ordenResult.hora;
            data.afiliado = _ordenResult.afiliado.apellido + ", " + _ordenResult.afiliado.nombre;
            data.prestador = _ordenResult.entidad.razonSocial;
            data.obraSocialYPlan = _ordenResult.afiliado.obraSocial.nombre + " - " + _ordenResult.afiliado.planObraSocial.nombrePlan;
            // Same prescriber rule as EnterForm, but with the label N/A.
            if (_ordenResult.medicoPrescriptor != null && _ordenResult.medicoPrescriptor.id != -1)
            {
                data.medicoPrescriptor = "(" + _ordenResult.medicoPrescriptor.numeroMatricula + ") " + _ordenResult.medicoPrescriptor.apellido + ", " + _ordenResult.medicoPrescriptor.nombre;
            }
            else
            {
                data.medicoPrescriptor = "N/A";
            }
            data.medicoEfector = "(" + _ordenResult.medicoEfector.numeroMatricula + ") " + _ordenResult.medicoEfector.apellido + ", " + _ordenResult.medicoEfector.nombre;
            data.nroDocumento = _ordenResult.afiliado.tipoDocumento.codigoTipoDocumento + " " + _ordenResult.afiliado.numeroDocumento;
            data.nroAutorizacion = _ordenResult.nroAutorizacionInterno;
            data.nroAutorizacionOS = _ordenResult.nroAutorizacionObraSocial;
            data.nroPreautorizacion = _ordenResult.nroPreautorizacion;
            data.codigoBarras = _ordenResult.codigoBarras;
            // Credential and nroOrden, separated by one space.
            data.credencial = string.Format("{0} {1}", _ordenResult.afiliado.credencial, _ordenResult.afiliado.nroOrden);

            double total = 0;
            for (int i = 0; i < _ordenResult.ordenDetail.Count; i++)
            {
                total = total + _ordenResult.ordenDetail[i].arancel;
                // Only indices 0 to 4 have slots: details beyond the fifth still add to total but
                // are not written. Quantities are padded to two digits, so 3 becomes "03".
                switch (i)
                {
                    case 0:
                        data.codigoPrestacion1 = _ordenResult.ordenDetail[i].prestacion.codigoPrestacion;
                        data.descripcionPrestacion1 = _ordenResult.ordenDetail[i].prestacion.descripcionPrestacion;
                        data.cantidadPrestacion1 = _ordenResult.ordenDetail[i].cantidad.ToString("00");
                        data.arancelPrestacion1 = _ordenResult.ordenDetail[i].arancel.ToString("0.00");
                        break;
                    case 1:
                        data.codigoPrestacion2 = _ordenResult.ordenDetail[i].prestacion.codigoPrestacion;
                        data.descripcionPrestacion2 = _ordenResult.ordenDetail[i].prestacion.descripcionPrestacion;
                        data.cantidadPrestacion2 = _ordenResult.ordenDetail[i].cantidad.ToString("00");
                        data.arancelPrestacion2 = _ordenResult.ordenDetail[i].arancel.ToString("0.00");
                        break;
                    case 2:
                        data.codigoPrestacion3 = _ordenResult.ordenDetail[i].prestacion.codigoPrestacion;
                        data.descripcionPrestacion3 = _ordenResult.ordenDetail[i].prestacion.descripcionPrestacion;
                        data.cantidadPrestacion3 = _ordenResult.ordenDetail[i].cantidad.ToString("00");
                        data.arancelPrestacion3 = _ordenResult.ordenDetail[i].arancel.ToString("0.00");
                        break;
                    case 3:
                        data.codigoPrestacion4 = _ordenResult.ordenDetail[i].prestacion.codigoPrestacion;
                        data.descripcionPrestacion4 = _ordenResult.ordenDetail[i].prestacion.descripcionPrestacion;
                        data.cantidadPrestacion4 = _ordenResult.ordenDetail[i].cantidad.ToString("00");
                        data.arancelPrestacion4 = _ordenResult.ordenDetail[i].arancel.ToString("0.00");
                        break;
                    case 4:
                        data.codigoPrestacion5 = _ordenResult.ordenDetail[i].prestacion.codigoPrestacion;
                        data.descripcionPrestacion5 = _ordenResult.ordenDetail[i].prestacion.descripcionPrestacion;
                        data.cantidadPrestacion5 = _ordenResult.ordenDetail[i].cantidad.ToString("00");
                        data.arancelPrestacion5 = _ordenResult.ordenDetail[i].arancel.ToString("0.00");
                        break;
                }
                // total and gravada are assigned inside the loop, so with no detail rows both stay
                // null and are written as empty lines.
                data.total = total.ToString("0.00");

                if (_ordenResult.gravada == 'S')
                {
                    data.gravada = "GRAVADO";
                }
                else
                {
                    data.gravada = "EXENTO";
                }
            }

            // The line order is the file layout: twelve header lines, then five codes, five
            // descriptions, five quantities, five fees, the total and the tax label, 34 lines in
            // all. Unfilled slots are null and WriteLine writes them as empty lines, so the line
            // count never changes.
            outputFile.WriteLine(data.fechaYHora);
            outputFile.WriteLine(data.prestador);
            outputFile.WriteLine(data.afiliado);
            outputFile.WriteLine(data.obraSocialYPlan);
            outputFile.WriteLine(data.medicoPrescriptor);
            outputFile.WriteLine(data.medicoEfector);
            outputFile.WriteLine(data.codigoBarras);
            outputFile.WriteLine(data.nroPreautorizacion);
            outputFile.WriteLine(data.nroAutorizacionOS);
            outputFile.WriteLine(data.nroAutorizacion);
            outputFile.WriteLine(data.nroDocumento);
            outputFile.WriteLine(data.credencial);
            outputFile.WriteLine(data.codigoPrestacion1);
            outputFile.WriteLine(data.codigoPrestacion2);
            outputFile.WriteLine(data.codigoPrestacion3);
            outputFile.WriteLine(data.codigoPrestacion4);
            outputFile.WriteLine(data.codigoPrestacion5);
            outputFile.WriteLine(data.descripcionPrestacion1);
            outputFile.WriteLine(data.descripcionPrestacion2);
            outputFile.WriteLine(data.descripcionPrestacion3);
            outputFile.WriteLine(data.descripcionPrestacion4);
            outputFile.WriteLine(data.descripcionPrestacion5);
            outputFile.WriteLine(data.cantidadPrestacion1);
            outputFile.WriteLine(data.cantidadPrestacion2);
            outputFile.WriteLine(data.cantidadPrestacion3);
            outputFile.WriteLine(data.cantidadPrestacion4);
            outputFile.WriteLine(data.cantidadPrestacion5);
            outputFile.WriteLine(data.arancelPrestacion1);
            outputFile.WriteLine(data.arancelPrestacion2);
            outputFile.WriteLine(data.arancelPrestacion3);
            outputFile.WriteLine(data.arancelPrestacion4);
            outputFile.WriteLine(data.arancelPrestacion5);
            outputFile.WriteLine(data.total);
            outputFile.WriteLine(data.gravada);
        }
    }

    /// <summary>
    /// Mirrors SourcePath into DestinationPath, directories first so that each File.Copy target
    /// folder exists, then every file with overwrite. Paths are mapped with string Replace, which
    /// swaps every occurrence of SourcePath; the destination root itself is not created here.
    /// </summary>
    void copyDirectory(string SourcePath, string DestinationPath)
    {
        foreach (string dirPath in Directory.GetDirectories(SourcePath, "*", SearchOption.AllDirectories))
        {
            Directory.CreateDirectory(dirPath.Replace(SourcePath, DestinationPath));
        }

        foreach (string newPath in Directory.GetFiles(SourcePath, "*.*", SearchOption.AllDirectories))
        {
            File.Copy(newPath, newPath.Replace(SourcePath, DestinationPath), true);
        }
    }

    public IEnumerator PrintOrder()
    {
        // Yielding once lets the current frame finish before saveOrder and the blocking process
        // call run.
        yield return null;

        saveOrder();

        if (File.Exists(Application.dataPath + @"\..\orden.print"))
        {
            // Builds /c ""<path>"": cmd strips the outer pair of quotes, leaving the executable
            // path quoted so that spaces in it survive.
            string command = @"/c """"" + Application.dataPath + @"\..\" + "printOrder.exe" + @"""""";
            runProcess(command);
        }
    }

    /// <summary>
    /// Same steps as PrintOrder, but runs printCode.exe on the same orden.print.
    /// </summary>
    public IEnumerator PrintCode()
    {
        yield return null;

        saveOrder();

        if (File.Exists(Application.dataPath + @"\..\orden.print"))
        {
            string command = @"/c """"" + Application.dataPath + @"\..\" + "printCode.exe" + @"""""";
            runProcess(command);
        }
    }
}

// Stand-in for the Rio4WCF service's data and rules (not the real server): what it stores in memory,
// and how each answer is computed from the stored data and the request.
using System.Drawing;
using System.Drawing.Imaging;
using Newtonsoft.Json;
using ZXing;
using ZXing.OneD;

public class Medico : medico
{
    public int idEntidad;
}

public class Prestacion : prestacion
{
    public List<int> entidades = new List<int>();
}

public class Orden : orden
{
    public string fecha, hora, nroAutorizacionInterno, nroAutorizacionObraSocial, mensajeSistema;
}

public class Datos
{
    public provinciasList provincias;
    public tiposDocumentosList tiposDocumentos;
    public tiposTransaccionesList tiposTransacciones;
    public tiposOrdenesList tiposOrdenes;
    public estadoTransaccionesList estadoTransacciones;
    public especialidadesList especialidades;
    public entidadesList entidades;
    public List<Medico> medicos;
    public obrasSocialesList obrasSociales;
    public List<planObraSocial> planes;
    public List<Prestacion> prestaciones;
    public List<afiliado> afiliados;
    public List<login> logins;
    public List<Orden> ordenes;
    public List<auditoriaItem> auditorias;
    public List<transaccionDocumento> documentos;
    public List<exportacion> exportaciones;

    public static Datos Cargar(string seed)
    {
        Datos d = JsonConvert.DeserializeObject<Datos>(File.ReadAllText(seed));
        foreach (entidad e in d.entidades) e.provincia = d.provincias.Find(p => p.id == e.provincia.id);
        foreach (Medico m in d.medicos) m.especialidad = d.especialidades.Find(e => e.id == m.especialidad.id);
        foreach (Prestacion p in d.prestaciones) p.obraSocial = d.ObraSocial(p.obraSocial.id);
        foreach (afiliado a in d.afiliados) d.Completar(a);
        return d;
    }

    static L Lista<L, T>(IEnumerable<T> items) where L : List<T>, new()
    {
        L list = new L();
        list.AddRange(items);
        return list;
    }

    obraSocial ObraSocial(int id) { return obrasSociales.Find(o => o.id == id); }

    medico UnMedico(int id) { return medicos.Find(m => m.id == id); }

    afiliado Afiliado(Orden o) { return afiliados.Find(a => a.id == o.afiliado.id); }

    login Usuario(int id)
    {
        login l = logins.Find(x => x.id == id);
        return new login { id = l.id, usuario = l.usuario, nombre = l.nombre };
    }

    // The afiliado with its stored provincia, tipo de documento, obra social and plan, and "" for strings it lacks.
    void Completar(afiliado a)
    {
        a.provincia = provincias.Find(p => p.id == a.provincia?.id) ?? new provincia();
        a.tipoDocumento = tiposDocumentos.Find(t => t.id == a.tipoDocumento?.id) ?? new tipoDocumento();
        a.obraSocial = ObraSocial(a.obraSocial?.id ?? 0) ?? new obraSocial();
        a.planObraSocial = planes.Find(p => p.id == a.planObraSocial?.id) ?? new planObraSocial();
        foreach (var p in typeof(afiliado).GetProperties().Where(p => p.PropertyType == typeof(string) && p.GetValue(a) == null)) p.SetValue(a, string.Empty);
    }

    public authenticationResult Autenticar(authInfo ai)
    {
        login l = logins.Find(x => string.Equals(x.usuario, ai.usuario, StringComparison.OrdinalIgnoreCase) && x.password == ai.password);
        if (l == null) return new authenticationResult { ErrorCode = 1, ErrorMessage = "Usuario o contraseña incorrectos" };
        return new authenticationResult { nombre = l.nombre, idLogin = l.id, idEntidad = l.entidad?.id ?? 0, idMedico = l.medico?.id ?? 0, isSupervisor = l.tipoLogin?.isSupervisor ?? false };
    }

    // Not found: ErrorCode 0 and an afiliado with id 0.
    public afiliadoResult AfiliadoPor(Func<afiliado, bool> condicion)
    {
        return new afiliadoResult { afiliado = afiliados.FirstOrDefault(condicion) ?? new afiliado() };
    }

    public medicosListResult Medicos(Func<Medico, bool> condicion)
    {
        return new medicosListResult { medicos = Lista<medicosList, medico>(medicos.Where(condicion)) };
    }

    public IEnumerable<dropDownItem> OpcionesMedicos(Func<Medico, bool> condicion)
    {
        return medicos.Where(condicion).Select(m => new dropDownItem { id = m.id, codigo = m.numeroMatricula, descripcion = m.apellido + ", " + m.nombre });
    }

    // The entries whose name contains the text, in any case.
    public static dropDownListResult Opciones(string texto, IEnumerable<dropDownItem> items)
    {
        return new dropDownListResult { opciones = Lista<dropDownList, dropDownItem>(items.Where(i => i.descripcion.Contains(texto.Trim(), StringComparison.OrdinalIgnoreCase))) };
    }

    // What the entidad may bill, by start of code and part of description.
    public prestacionesListResult BuscarPrestaciones(busqueda b)
    {
        return new prestacionesListResult
        {
            prestaciones = Lista<prestacionesList, prestacion>(prestaciones.Where(p => p.entidades.Contains(b.id)
                && p.codigoPrestacion.StartsWith(b.codigo ?? string.Empty)
                && p.descripcionPrestacion.Contains(b.descripcion ?? string.Empty, StringComparison.OrdinalIgnoreCase)))
        };
    }

    // Stores the afiliado (new when its id is 0) and the order; rejects it when a prestación belongs to another obra social.
    public ordenResult Autorizar(Orden o)
    {
        afiliado a = o.afiliado;
        Completar(a);
        if (a.id == 0)
        {
            a.id = afiliados.Select(x => x.id).DefaultIfEmpty().Max() + 1;
            afiliados.Add(a);
        }
        else
        {
            afiliados[afiliados.FindIndex(x => x.id == a.id)] = a;
        }
        o.id = ordenes.Select(x => x.id).DefaultIfEmpty().Max() + 1;
        o.nroAutorizacionInterno = (ordenes.Select(x => long.Parse(x.nroAutorizacionInterno)).DefaultIfEmpty(100000).Max() + 1).ToString();
        o.nroAutorizacionObraSocial = (70000000 + o.id).ToString();
        o.fecha = DateTime.Now.ToString("yyyyMMdd");
        o.hora = DateTime.Now.ToString("HHmm");
        o.nroPreautorizacion = o.nroPreautorizacion ?? string.Empty;
        o.exportada = false;
        Prestacion ajena = o.ordenDetail.Select(i => prestaciones.Find(p => p.id == i.idPrestacion)).FirstOrDefault(p => p.obraSocial.id != a.obraSocial.id);
        o.idEstado = ajena == null ? 1 : 2;
        o.mensajeSistema = ajena == null ? string.Empty
            : "La prestación " + ajena.codigoPrestacion + " " + ajena.descripcionPrestacion + " no corresponde a la obra social " + a.obraSocial.nombre;
        ordenes.Add(o);
        return Resultado(o);
    }

    estadoTransaccion Estado(Orden o)
    {
        if (o.idEstado == 999) return new estadoTransaccion { id = 999, descripcionEstadoTransaccion = o.revisarObservaciones ?? string.Empty };
        return estadoTransacciones.Find(e => e.id == o.idEstado);
    }

    static string Digitos(Orden o)
    {
        return "37" + o.nroAutorizacionInterno.PadLeft(12, '0');
    }

    // A PNG of the Interleaved 2 of 5 barcode of the digits, in base64.
    static string CodigoBarras(string digitos)
    {
        var matrix = new ITFWriter().encode(digitos, BarcodeFormat.ITF, 300, 80);
        using (var bitmap = new Bitmap(matrix.Width, matrix.Height))
        using (var png = new MemoryStream())
        {
            for (int x = 0; x < matrix.Width; x++)
            {
                for (int y = 0; y < matrix.Height; y++) bitmap.SetPixel(x, y, matrix[x, y] ? Color.Black : Color.White);
            }
            bitmap.Save(png, ImageFormat.Png);
            return Convert.ToBase64String(png.ToArray());
        }
    }

    public ordenResult Resultado(Orden o)
    {
        return new ordenResult
        {
            id = o.id,
            entidad = entidades.Find(e => e.id == o.idEntidad),
            afiliado = Afiliado(o),
            medicoPrescriptor = UnMedico(o.idMedicoPrescriptor),
            medicoEfector = UnMedico(o.idMedicoEfector),
            tipoTransaccion = tiposTransacciones.Find(t => t.id == o.idTipoTransaccion),
            estadoTransaccion = Estado(o),
            mensajeSistema = o.mensajeSistema ?? string.Empty,
            nroPreautorizacion = o.nroPreautorizacion ?? string.Empty,
            nroAutorizacionInterno = o.nroAutorizacionInterno,
            nroAutorizacionObraSocial = o.nroAutorizacionObraSocial,
            codigoBarras = CodigoBarras(Digitos(o)),
            pathArchivoScaneadoFrente = string.Empty,
            pathArchivoScaneadoDorso = string.Empty,
            exportada = o.exportada,
            gravada = o.gravada,
            fecha = o.fecha,
            hora = o.hora,
            ordenDetail = Lista<ordenResultItemList, ordenResultItem>(o.ordenDetail.Select(i => new ordenResultItem
            {
                nroItem = i.nroItem,
                prestacion = prestaciones.Find(p => p.id == i.idPrestacion),
                cantidad = i.cantidad,
                arancel = i.arancel,
                estadoTransaccion = Estado(o),
                mensajeSistema = string.Empty,
            })),
        };
    }

    public insertedResult Auditar(auditoria a)
    {
        var item = new auditoriaItem
        {
            id = auditorias.Select(x => x.id).DefaultIfEmpty().Max() + 1,
            login = new login(a.idLogin),
            idTransaccion = a.idTransaccion,
            estadoTransaccion = new estadoTransaccion(a.idEstadoTransaccion),
            fecha = DateTime.Now.ToString("yyyyMMdd"),
            hora = DateTime.Now.ToString("HHmm"),
        };
        auditorias.Add(item);
        return new insertedResult { id = item.id };
    }

    public auditoriaResult Historia(int idTransaccion)
    {
        return new auditoriaResult
        {
            items = Lista<auditoriasList, auditoriaItem>(auditorias.Where(x => x.idTransaccion == idTransaccion).Select(x => new auditoriaItem
            {
                id = x.id,
                login = Usuario(x.login.id),
                idTransaccion = x.idTransaccion,
                estadoTransaccion = estadoTransacciones.Find(e => e.id == x.estadoTransaccion.id),
                fecha = x.fecha,
                hora = x.hora,
            }))
        };
    }

    static long Numero(string texto)
    {
        long n;
        return long.TryParse(texto, out n) ? n : -1;
    }

    // -1 (or nothing) is any; -2 the rejected and annulled; -3 both pendientes.
    static bool EstadoCoincide(int estado, int filtro)
    {
        if (filtro == -1 || filtro == 0) return true;
        if (filtro == -2) return estado == 2 || estado == 4;
        if (filtro == -3) return estado == 1 || estado == 6;
        return estado == filtro;
    }

    // The orders matching every filter given (-1 or empty is any).
    IEnumerable<Orden> Buscar(ordenBusqueda b)
    {
        long desde = Numero(b.nroOrdenDesde), hasta = Numero(b.nroOrdenHasta);
        return ordenes.Where(o => string.CompareOrdinal(o.fecha, b.fechaDesde ?? string.Empty) >= 0
            && (string.IsNullOrEmpty(b.fechaHasta) || string.CompareOrdinal(o.fecha, b.fechaHasta) <= 0)
            && (b.idEntidad <= 0 || o.idEntidad == b.idEntidad)
            && (b.idMedicoEfector <= 0 || o.idMedicoEfector == b.idMedicoEfector)
            && (b.idObraSocial <= 0 || Afiliado(o).obraSocial.id == b.idObraSocial)
            && (desde < 0 || long.Parse(o.nroAutorizacionInterno) >= desde)
            && (hasta < 0 || long.Parse(o.nroAutorizacionInterno) <= hasta)
            && EstadoCoincide(o.idEstado, b.idEstadoTransaccion));
    }

    // A page of ten (paginaActual from 1), newest first.
    public IEnumerable<Orden> Pagina(ordenBusqueda b)
    {
        return Buscar(b).OrderByDescending(o => o.fecha + o.hora).ThenByDescending(o => o.id).Skip((Math.Max(b.paginaActual, 1) - 1) * 10).Take(10);
    }

    public ordenResult Orden(int id)
    {
        Orden o = ordenes.Find(x => x.id == id);
        return o == null ? new ordenResult { ErrorCode = 1, ErrorMessage = "No existe la orden " + id } : Resultado(o);
    }

    public insertedResult Actualizar(orden cambio)
    {
        Orden o = ordenes.Find(x => x.id == cambio.id);
        if (o == null) return new insertedResult { ErrorCode = 1, ErrorMessage = "No existe la orden " + cambio.id };
        o.idEstado = cambio.idEstado;
        o.revisarObservaciones = cambio.revisarObservaciones;
        o.exportada = cambio.exportada;
        return new insertedResult { id = o.id };
    }

    // The scanned documents, their front and back as addresses of this server.
    public transaccionesDocumentosListResult Documentos(long nroAutorizacionInterno, string direccion)
    {
        return new transaccionesDocumentosListResult
        {
            transaccionesDocumentos = Lista<transaccionesDocumentosList, transaccionDocumento>(documentos.Where(x => x.nroAutorizacionInterno == nroAutorizacionInterno).Select(x => new transaccionDocumento
            {
                id = x.id,
                nroAutorizacionInterno = x.nroAutorizacionInterno,
                pathDocumento = x.pathDocumento ?? string.Empty,
                patharchivoscaneadofrente = direccion + x.patharchivoscaneadofrente,
                patharchivoscaneadodorso = direccion + x.patharchivoscaneadodorso,
            }))
        };
    }

    public IEnumerable<Orden> Exportables(ordenBusqueda b)
    {
        return Buscar(b).Where(o => !o.exportada);
    }

    public exportacionesResumenListResult Resumen(ordenBusqueda b)
    {
        return new exportacionesResumenListResult
        {
            exportacionesResumen = Lista<exportacionesResumenList, exportacionResumen>(Exportables(b).GroupBy(o => Afiliado(o).obraSocial.id)
                .Select(g => new exportacionResumen { obraSocial = ObraSocial(g.Key), cantidad = g.Count() }))
        };
    }

    // One row per prestación of the order: the order's answer, with the barcode digits and that prestación.
    public IEnumerable<ordenExport> Renglones(Orden o)
    {
        ordenResult r = Resultado(o);
        return r.ordenDetail.Select(i =>
        {
            ordenExport e = JsonConvert.DeserializeObject<ordenExport>(JsonConvert.SerializeObject(r));
            e.tipoOrden = tiposOrdenes.Find(t => t.id == o.idTipoOrden);
            e.obraSocial = r.afiliado.obraSocial;
            e.codigoBarras = Digitos(o);
            e.codigoPrestacion = i.prestacion.codigoPrestacion;
            e.cantidad = i.cantidad;
            e.arancel = i.arancel;
            e.porcentajeCoseguro = i.prestacion.porcentajeCoseguro;
            e.porcentajeIncremento = i.prestacion.porcentajeIncremento;
            e.gravado = o.gravada == 'S';
            return e;
        });
    }

    public insertedResult MarcarExportadas(ordenBusqueda b)
    {
        List<Orden> marcadas = Exportables(b).ToList();
        foreach (Orden o in marcadas) o.exportada = true;
        return new insertedResult { id = marcadas.Count };
    }

    public insertedResult AgregarExportacion(exportacion e)
    {
        e.id = exportaciones.Select(x => x.id).DefaultIfEmpty().Max() + 1;
        e.fechaHora = DateTime.Now.ToString("yyyyMMddHHmm");
        exportaciones.Add(e);
        return new insertedResult { id = e.id };
    }

    // "" is any date.
    public exportacionesListResult Exportaciones(exportacionBusquedaRequest r)
    {
        return new exportacionesListResult
        {
            exportaciones = Lista<exportacionesList, exportacion>(exportaciones
                .Where(e => (string.IsNullOrEmpty(r.fechaDesde) || string.CompareOrdinal(e.fechaHora.Substring(0, 8), r.fechaDesde) >= 0)
                    && (string.IsNullOrEmpty(r.fechaHasta) || string.CompareOrdinal(e.fechaHora.Substring(0, 8), r.fechaHasta) <= 0))
                .OrderByDescending(e => e.id)
                .Select(e => new exportacion
                {
                    id = e.id,
                    fechaHora = e.fechaHora,
                    fechaDesde = e.fechaDesde,
                    fechaHasta = e.fechaHasta,
                    login = Usuario(e.login.id),
                    estadoTransaccion = estadoTransacciones.Find(x => x.id == e.estadoTransaccion?.id),
                    entidad = e.entidad == null ? null : entidades.Find(x => x.id == e.entidad.id),
                    medicoEfector = e.medicoEfector == null ? null : UnMedico(e.medicoEfector.id),
                    obraSocial = e.obraSocial == null ? null : ObraSocial(e.obraSocial.id),
                    cantidadOrdenes = e.cantidadOrdenes,
                    ordenDesde = e.ordenDesde,
                    ordenHasta = e.ordenHasta,
                }))
        };
    }
}

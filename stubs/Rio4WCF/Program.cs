// Stand-in for the Rio4WCF REST service (not the real server): every path the client posts to, under /Rio4WCF,
// answered from data held in memory and loaded at start from seed.json beside it. JSON in (text/json), Newtonsoft JSON out.
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;

public class Program
{
    public static void Main(string[] args)
    {
        Build(args).Run();
    }

    // The service on the addresses given by --urls (the tests start it in-process on a free loopback port).
    public static WebApplication Build(string[] args)
    {
        WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        WebApplication app = builder.Build();
        Datos d = Datos.Cargar(Path.Combine(AppContext.BaseDirectory, "seed.json"));

        Post(app, d, "/UserAuthentication", p => d.Autenticar(p.Cuerpo<authInfo>()));
        Post(app, d, "/Afiliado/Credencial/{credencial}", p => d.AfiliadoPor(a => a.credencial == p["credencial"]));
        Post(app, d, "/Afiliado/Credencial/{credencial}/NroOrden/{nroOrden}", p => d.AfiliadoPor(a => a.credencial == p["credencial"] && a.nroOrden == p["nroOrden"]));
        Post(app, d, "/Afiliado/TipoDocumento/{id:int}/NumeroDocumento/{numero}", p => d.AfiliadoPor(a => a.tipoDocumento.id == p.Id("id") && a.numeroDocumento == p["numero"]));
        Post(app, d, "/ObraSocial/{id:int}", p => new obraSocialResult { obraSocial = d.obrasSociales.Find(o => o.id == p.Id("id")) });
        Post(app, d, "/Provincias", p => new provinciasListResult { provincias = d.provincias });
        Post(app, d, "/TiposDocumentos", p => new tiposDocumentosListResult { tiposDocumentos = d.tiposDocumentos });
        Post(app, d, "/TiposTransacciones", p => new tiposTransaccionesListResult { tiposTransacciones = d.tiposTransacciones });
        Post(app, d, "/TiposOrdenes", p => new tiposOrdenesListResult { tiposOrdenes = d.tiposOrdenes });
        Post(app, d, "/EstadoTransacciones", p => new estadoTransaccionesListResult { estadoTransacciones = d.estadoTransacciones });
        Post(app, d, "/Medicos", p => d.Medicos(m => true));
        Post(app, d, "/Medicos/Entidad/{id:int}", p => d.Medicos(m => m.idEntidad == p.Id("id")));
        Post(app, d, "/Entidades", p => new entidadesListResult { entidades = d.entidades });
        Post(app, d, "/ObrasSociales", p => new obrasSocialesListResult { obrasSociales = d.obrasSociales });

        Post(app, d, "/ObrasSociales/Search/{texto}", p => Datos.Opciones(p["texto"], d.obrasSociales.Select(o => new dropDownItem { id = o.id, codigo = o.codigoObraSocial, descripcion = o.nombre })));
        Post(app, d, "/PlanesObrasSociales/ObraSocial/{id:int}/Search/{texto}", p => Datos.Opciones(p["texto"], d.planes.Where(l => l.obraSocial.id == p.Id("id")).Select(l => new dropDownItem { id = l.id, codigo = l.codigoPlan, descripcion = l.nombrePlan })));
        Post(app, d, "/Medicos/Search/{texto}", p => Datos.Opciones(p["texto"], d.OpcionesMedicos(m => true)));
        Post(app, d, "/Medicos/Entidad/{id:int}/Search/{texto}", p => Datos.Opciones(p["texto"], d.OpcionesMedicos(m => m.idEntidad == p.Id("id"))));
        Post(app, d, "/Entidades/Search/{texto}", p => Datos.Opciones(p["texto"], d.entidades.Select(e => new dropDownItem { id = e.id, codigo = e.codigoEntidad, descripcion = e.razonSocial })));
        Post(app, d, "/Prestaciones/Entidad/Buscar", p => d.BuscarPrestaciones(p.Cuerpo<busqueda>()));

        Post(app, d, "/Autorizacion", p => d.Autorizar(p.Cuerpo<Orden>()));
        Post(app, d, "/Auditoria/Add", p => d.Auditar(p.Cuerpo<auditoria>()));
        Post(app, d, "/Auditoria/{id:int}", p => d.Historia(p.Id("id")));
        Post(app, d, "/Ordenes", p => new ordenesListResult { ordenes = d.Pagina(p.Cuerpo<ordenBusqueda>()).Select(d.Resultado).ToList() });
        Post(app, d, "/Orden/{id:int}", p => d.Orden(p.Id("id")));
        Post(app, d, "/Orden/Update", p => d.Actualizar(p.Cuerpo<orden>()));
        Post(app, d, "/TransaccionDocumentos/{nro:long}", p => d.Documentos(long.Parse(p["nro"]), p.Direccion + "/Rio4WCF/Scans/"));
        app.MapGet("/Rio4WCF/Scans/{archivo}", (string archivo) => Results.File(Path.Combine(AppContext.BaseDirectory, "scans", Path.GetFileName(archivo)), "image/tiff"));

        Post(app, d, "/OrdenesExportResumen", p => d.Resumen(p.Cuerpo<ordenBusqueda>()));
        Post(app, d, "/OrdenesExport", p => new ordenesExportListResult { ordenes = d.Exportables(p.Cuerpo<ordenBusqueda>()).SelectMany(d.Renglones).ToList() });
        Post(app, d, "/OrdenesSetExported", p => d.MarcarExportadas(p.Cuerpo<ordenBusqueda>()));
        Post(app, d, "/Exportacion/Add", p => d.AgregarExportacion(p.Cuerpo<exportacion>()));
        Post(app, d, "/Exportaciones", p => d.Exportaciones(p.Cuerpo<exportacionBusquedaRequest>()));
        return app;
    }

    // One POST path: the raw body and the route values in, the answer as Newtonsoft JSON out, ErrorMessage "" when it has none.
    static void Post(WebApplication app, Datos d, string path, Func<Peticion, object> answer)
    {
        app.MapPost("/Rio4WCF" + path, async (HttpContext context) =>
        {
            string body = await new StreamReader(context.Request.Body).ReadToEndAsync();
            object result;
            lock (d)
            {
                result = answer(new Peticion { request = context.Request, body = body });
            }
            var message = result.GetType().GetProperty("ErrorMessage");
            if (message != null && message.GetValue(result) == null) message.SetValue(result, string.Empty);
            context.Response.ContentType = "application/json; charset=utf-8";
            await context.Response.WriteAsync(JsonConvert.SerializeObject(result));
        });
    }
}

public class Peticion
{
    public HttpRequest request;
    public string body;

    public string this[string name] { get { return (string)request.RouteValues[name]; } }

    public int Id(string name) { return int.Parse(this[name]); }

    public T Cuerpo<T>() where T : new() { return JsonConvert.DeserializeObject<T>(body) ?? new T(); }

    public string Direccion { get { return request.Scheme + "://" + request.Host; } }
}

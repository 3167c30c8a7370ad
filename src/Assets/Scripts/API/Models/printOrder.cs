/// <summary>
/// Holds every value for one printed order as a ready string, amounts and counts included, with
/// fixed numbered slots for up to five prestacion lines. Unlike the other models it has no
/// [Serializable] attribute. Nothing in the type fills, formats or checks these values.
/// </summary>
public class printOrder
{
    public string codigoBarras { get; set; }
    public string fechaYHora { get; set; }
    public string prestador { get; set; }
    public string afiliado { get; set; }
    public string obraSocialYPlan { get; set; }
    public string credencial { get; set; }
    public string nroDocumento { get; set; }
    public string medicoPrescriptor { get; set; }
    public string medicoEfector { get; set; }
    public string nroPreautorizacion { get; set; }
    public string nroAutorizacionOS { get; set; }
    public string nroAutorizacion { get; set; }
    /// <summary>
    /// Each column has five numbered slots, so an order with six lines has nowhere to put the
    /// sixth, and unused slots stay null.
    /// </summary>
    public string codigoPrestacion1 { get; set; }
    public string codigoPrestacion2 { get; set; }
    public string codigoPrestacion3 { get; set; }
    public string codigoPrestacion4 { get; set; }
    public string codigoPrestacion5 { get; set; }
    public string descripcionPrestacion1 { get; set; }
    public string descripcionPrestacion2 { get; set; }
    public string descripcionPrestacion3 { get; set; }
    public string descripcionPrestacion4 { get; set; }
    public string descripcionPrestacion5 { get; set; }
    public string cantidadPrestacion1 { get; set; }
    public string cantidadPrestacion2 { get; set; }
    public string cantidadPrestacion3 { get; set; }
    public string cantidadPrestacion4 { get; set; }
    public string cantidadPrestacion5 { get; set; }
    public string arancelPrestacion1 { get; set; }
    public string arancelPrestacion2 { get; set; }
    public string arancelPrestacion3 { get; set; }
    public string arancelPrestacion4 { get; set; }
    public string arancelPrestacion5 { get; set; }
    /// <summary>
    /// Like the arancel slots, total is a plain string, so it is not recomputed from them.
    /// </summary>
    public string total { get; set; }
    public string gravada { get; set; }
}

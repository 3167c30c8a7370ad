/*
 *	Filepath: Assets/Scripts/API/Models/ordenExport.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// Flattened row that carries its own ErrorCode and ErrorMessage plus nested entidad, afiliado,
/// medicos and obraSocial, with a single codigoPrestacion, cantidad and arancel rather than a list
/// of items.
/// </summary>
[Serializable]
public class ordenExport
{
    public int ErrorCode { get; set; }
    public string ErrorMessage { get; set; }
    public int id { get; set; }
    public entidad entidad { get; set; }
    public afiliado afiliado { get; set; }
    public medico medicoPrescriptor { get; set; }
    public medico medicoEfector { get; set; }
    public tipoTransaccion tipoTransaccion { get; set; }
    public estadoTransaccion estadoTransaccion { get; set; }
    public tipoOrden tipoOrden { get; set; }
    public obraSocial obraSocial { get; set; }
    public string mensajeSistema { get; set; }
    public string nroPreautorizacion { get; set; }
    public string nroAutorizacionInterno { get; set; }
    public string nroAutorizacionObraSocial { get; set; }
    public string codigoBarras { get; set; }
    public string pathArchivoScaneadoFrente { get; set; }
    public string pathArchivoScaneadoDorso { get; set; }
    public string codigoPrestacion { get; set; }
    public int cantidad { get; set; }
    public float arancel { get; set; }
    public float porcentajeCoseguro { get; set; }
    public float porcentajeIncremento { get; set; }
    /// <summary>
    /// A bool here, whereas ordenResult and orden type gravada as char? and obraSocial types it as
    /// char.
    /// </summary>
    public bool gravado { get; set; }
	/// <summary>
	/// fecha and hora are public fields, not properties, so code reflecting over properties alone
	/// will not see them.
	/// </summary>
	public string fecha;
    public string hora;
}

/*
 *	Filepath: Assets/Scripts/API/Models/ordenResult.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// Nests full entidad, afiliado, medico, tipoTransaccion and estadoTransaccion objects where orden
/// holds bare ids.
/// </summary>
[Serializable]
public class ordenResult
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
    public string mensajeSistema { get; set; }
    public string nroPreautorizacion { get; set; }
    public string nroAutorizacionInterno { get; set; }
    public string nroAutorizacionObraSocial { get; set; }
    public string codigoBarras { get; set; }
    public string pathArchivoScaneadoFrente { get; set; }
    public string pathArchivoScaneadoDorso { get; set; }
    public bool exportada { get; set; }
    public char? gravada { get; set; }
    /// <summary>
    /// A property of type ordenResultItemList here, while orden.ordenDetail is a field of type
    /// ordenDetailList; the two item types differ in shape.
    /// </summary>
    public ordenResultItemList ordenDetail { get; set; }
	/// <summary>
	/// Public fields unlike the rest, so reflection over properties alone misses fecha and hora.
	/// </summary>
	public string fecha;
    public string hora;
}
